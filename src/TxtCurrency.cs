/*
 * Shows one currency balance as a number that counts toward the stored amount instead of jumping.
 * Start seeds the shown value from CurrencyManager, and each OnCyclic call steps it about a tenth
 * of the remaining gap toward the current balance and writes the formatted text. A currency event
 * with isUpdate set snaps it straight to the new balance. OnAppear also hooks the optional
 * purchase button to open the purchase dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class TxtCurrency : ToggleBehaviour
{
    private CurrencyManager mCurrencyMng;
    private Text mText;
    /// <summary>
    /// Value currently shown; it trails the stored balance while counting.
    /// </summary>
    private double curren;

    [SerializeField] private Currency currency;
    [SerializeField] private Button btnPurchase;

    // ****************************************
    //	Get
    // ****************************************
    private CurrencyManager CurrencyMng
    {
        get
        {
            if (mCurrencyMng == null && Singleton<CurrencyManager>.Instance != null)
            {              
                mCurrencyMng = Singleton<CurrencyManager>.Instance;
            }

            return mCurrencyMng;
        }
    }

    private Text Text
    {
        get
        {
            if(mText == null && GetComponent<Text>())
            {
              mText = GetComponent<Text>();
            }

            return mText;
        }
    }

    // ****************************************
    //	Override
    // ****************************************
    protected override void OnAppear()
    {
        if(btnPurchase != null)
        {
            // Removed first, so repeated appear cycles keep one handler on the button.
            btnPurchase.onClick.RemoveListener(UIPurchase.Show);
            btnPurchase.onClick.AddListener(UIPurchase.Show);
        }

        Eventon<CurrencyEvent>.EventStatic += OnCurrencyEvent;
    }

    private void Start()
    {
        // Without this seed the shown value starts at zero and counts up on first appearance.
        Init();
    }

    protected override void OnCyclic()
    {
        OnUpdate();
    }

    protected override void OnDisappear()
    {
        Eventon<CurrencyEvent>.EventStatic -= OnCurrencyEvent;
    }

    // ****************************************
    //	Event
    // ****************************************
    private void OnCurrencyEvent(CurrencyEvent param)
    {
        // Setting the shown value here leaves no gap, so that change appears at once without
        // counting.
        if (!param.isUpdate || CurrencyMng == null)
        {
            return;
        }

        curren = CurrencyMng.GetCurrency(currency);
    }

    // ****************************************
    //	Function
    // ****************************************
    private void Init()
    {
        if (CurrencyMng != null)
        {
            curren = CurrencyMng.GetCurrency(currency);
        }
    }

    private void OnUpdate()
    {
        if (CurrencyMng == null)
        {
            return;
        }

        double max = CurrencyMng.GetCurrency(currency);
        double increase = 1;
        if(curren < max)
        {
            // The gap is truncated to a whole number, then integer math takes ten percent: a gap
            // of 1000 from 0 steps 100, then 90 (to 190); a gap of 15 gives 1; a gap of 5 or a
            // fractional gap gives 0, which is raised to the minimum of 1.
            increase = (long)(max - curren) *10 /100;
            if(increase <= 1)
            {
                increase = 1;
            }

            curren += increase;
            // Clamping stops an overshoot when the minimum step of 1 is larger than the gap.
            if(curren >= max)
            {
                curren = max;
            }
        } else
              if (curren > max)
        {
            increase = (long)(curren - max) * 10 / 100;
            if (increase <= 1)
            {
                increase = 1;
            }

            curren -= increase;
            if (curren <= max)
            {
                curren = max;
            }
        }

        if(Text != null)
        {
            Text.text = GameConfig.GetCurrency(curren);
        }
    }
}
