/*
 * Shows a chick image after a random 0 to 0.2 s delay when ActivateChick is called. While canMove
 * is set, it eases the image's local position toward endPos. ResetPosition stops the motion and
 * returns the image to origPos.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChickMenuController : MonoBehaviour
{
    RectTransform rectTransform;

    [SerializeField]
    GameObject image;
    [SerializeField]
    private Vector2 endPos;
    [SerializeField]
    private Vector2 origPos;

    public bool canMove;

	private Vector3 imageVelocity = Vector3.zero;
	[SerializeField]
	private float smoothTime = 0.5F;

	void Awake () {
        // Briefly shown so its RectTransform can be fetched, then hidden until ActivateChick.
        image.SetActive(true);
        rectTransform = image.GetComponent<RectTransform>();
        image.SetActive(false);
	}

    public void ResetPosition()
    {
        canMove = false;
        rectTransform.localPosition = origPos;
    }

    public void ActivateChick()
    {
        Invoke("SetActiveAnim", Random.Range(0, 0.2f));
    }

    void SetActiveAnim()
    {
        image.SetActive(true);
        rectTransform = image.GetComponent<RectTransform>();
    }

    void Update () {
        // SmoothDamp only approaches endPos, so this keeps running each frame until the position
        // equals it exactly.
        if (rectTransform.localPosition != new Vector3(endPos.x, endPos.y, 0) && canMove)
        {
			rectTransform.localPosition = Vector3.SmoothDamp(rectTransform.localPosition, endPos, ref imageVelocity, smoothTime);
        }    
	}
}
