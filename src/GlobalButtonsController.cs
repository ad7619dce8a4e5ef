using UnityEngine;
using UnityEngine.UI;

public class GlobalButtonsController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Needs a Button on the same object. Start runs after every Awake in the scene, and
        // SoundManager.Instance is read only once here.
        Button button = GetComponent<Button>();

        button.onClick.AddListener(SoundManager.Instance.ButtonSound);
    }
}
