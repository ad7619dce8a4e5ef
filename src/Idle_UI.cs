using UnityEngine;
using TMPro;

/// <summary>
/// Village HUD: the coins, carrots, food and chicks counters. Leaving food mode raises
/// exitFoodModeEvent, so food popups still in flight credit their food at once.
/// </summary>
public class Idle_UI : MonoBehaviour
{
    private static Idle_UI instance = null;
    public static Idle_UI Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void Delegate();
    public static event Delegate exitFoodModeEvent;

    public bool storeWindowShowed;

    // The coin counter is also the target of the buildings' coin popups.
    public TextMeshProUGUI text_coins;
    [SerializeField] private TextMeshProUGUI text_carrots;
    [SerializeField] private TextMeshProUGUI text_food;
    [SerializeField] private TextMeshProUGUI text_chicks;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SoundManager.Instance.musicToPlay = 0;
        // Sums the capacity of the built buildings, then refreshes the texts.
        Idle_Controller.Instance.CountMaxChicks();
    }

    public void UpdateTexts()
    {
        SavingScript savingScript = SavingScript.instance;
        text_coins.text = savingScript.coins.ToString() + " <sprite=0>";
        text_carrots.text = savingScript.carrots.ToString() + " <sprite=2>";
        text_food.text = savingScript.food.ToString();
        text_chicks.text = savingScript.chicks.ToString() + "/" + savingScript.chicksMax.ToString();
    }

    public void ExitFoodMode()
    {
        if (exitFoodModeEvent != null)
        {
            exitFoodModeEvent();
        }
    }

    private void OnEnable()
    {
        // Coins won in the store (rewarded ads) show once it closes, as on the map.
        Store.exitStoreEvent += UpdateTexts;
    }

    private void OnDisable()
    {
        Store.exitStoreEvent -= UpdateTexts;
    }
}
