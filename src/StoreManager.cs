/*
 * Runs a shop screen with five upgrade tracks and two extra in-app rewards. Start fills savedCosts
 * by calling SetLevelText for each item. SetLevelText reads the track's level through
 * returnGoodsLevel, prices it with GameManager.returnCost, and refreshes the cost, level and
 * damage-bonus labels. PurchaseByGold checks gold against the cached cost and raises one level.
 * SuccessPurchaseByinapp adds ten levels or grants a one-off reward, then plays DOTween punch
 * animations. Both purchase paths index savedCosts, so Start must have run before either is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StoreManager : MonoBehaviour
{
    /// <summary>
    /// Used both as the reset scale and as the punch strength for every label animation, slightly
    /// stretched on Y.
    /// </summary>
    Vector3 TextDefault = new Vector3(1.0f, 1.2f, 1.0f);
    public Text[] costTexts;
    public Text[] levelTexts;
    public Text[] nameTexts;
    public Text[] BonusPercentageTexts;
    public Transform WeAreTheWorldText, NoadsGetText, DoubleCoinGetText;
    /// <summary>
    /// Per-item price, written only by SetLevelText and read by PurchaseByGold, so it must be
    /// refreshed whenever a level changes.
    /// </summary>
    int[] savedCosts;
    void Start()
    {
        // Until this allocation runs, savedCosts is null and any purchase call throws.
        savedCosts = new int[Enums.ITEM_MAX_COUNT];
        for (int i = 0; i < Enums.ITEM_MAX_COUNT; i++)
        {
            SetLevelText(i, false);
        }
    }

    public void PurchaseByGold(int index)
    {
        // Compares against the cached price rather than recomputing it, and only a strictly
        // smaller balance is denied, so gold equal to the cost is enough.
        if (DataManager.GOLD < savedCosts[index])
        {
            Debug.Log("NoMoney");
            SoundManager.Instance.OnDenied();
        }
        else
        {
            SoundManager.Instance.OnSuccess();
            DataManager.GOLD = DataManager.GOLD - savedCosts[index];
            // Indices 0 to 4 each map to one Upgrade field, the same mapping returnGoodsLevel
            // reads back; other indices change no level.
            switch (index)
            {
                case 0:
                    DataManager.Upgrade_1_5++;
                    break;
                case 1:
                    DataManager.Upgrade_5_10++;
                    break;

                case 2:
                    DataManager.Upgrade_10_15++;
                    break;

                case 3:
                    DataManager.Upgrade_15_20++;
                    break;

                case 4:
                    DataManager.Upgrade_20_25++;
                    break;
            }
            // The level is saved and raised before SetLevelText runs, so the recomputed cost is
            // the price of the next level.
            DataManager.SavePlayerUpgradeData();

            UIManager.Instance.SetCoinText(1, true);
            SetLevelText(index, true);

            DataManager.SaveGold();

        }

    }

    public Color[] ReturnColors;


    /// <summary>
    /// Each item owns two labels, at 2*index and 2*index+1. Both get the text, but only the first
    /// gets the color and the pop animation. For example, index 2 with lev 3 writes "DAMAGE\n+30%"
    /// into labels 4 and 5.
    /// </summary>
    public void SetBonusPercentageTexts(int index, int lev)// lev는 level -1 인. 데미지는 레벨에 따라 10%씩은 무조건 증가니까
    {
        // A stored level of 0 shows +0%.
        float returnPercentVal = lev * 10;

        switch (index)
        {
            case 0:
                BonusPercentageTexts[0].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[1].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[0].color = returnColor(lev);
                DoAniBonus(BonusPercentageTexts[0].transform);
                break;

            case 1:
                BonusPercentageTexts[2].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[3].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[2].color = returnColor(lev);
                DoAniBonus(BonusPercentageTexts[2].transform);
                break;

            case 2:
                BonusPercentageTexts[4].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[5].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[4].color = returnColor(lev);
                DoAniBonus(BonusPercentageTexts[4].transform);
                break;

            case 3:
                BonusPercentageTexts[6].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[7].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[6].color = returnColor(lev);
                DoAniBonus(BonusPercentageTexts[6].transform);
                break;

            case 4:
                BonusPercentageTexts[8].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);
                BonusPercentageTexts[9].text = string.Format("DAMAGE\n+{0}%", returnPercentVal);

                BonusPercentageTexts[8].color = returnColor(lev);
                DoAniBonus(BonusPercentageTexts[8].transform);
                break;
        }
    }

    void DoAniBonus(Transform tp)
    {
        // Killing the running tween first makes repeated calls restart from scale 1.5 instead of
        // stacking scale changes.
        tp.DOKill();
        tp.localScale = Vector3.one * 1.5f;
        tp.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// Performs the same clamped lookup as returnColor, keyed by a count instead of a level.
    /// </summary>
    public Color returnColorOverlay(int count)
    {
        Color returnVal = Color.white;
        int returnIndex = GameManager.returnInvideIndex(count, 5);
        if (returnIndex > ReturnColors.Length - 1)
            returnIndex = ReturnColors.Length - 1;

        returnVal = ReturnColors[returnIndex];
        return returnVal;
    }

    public Color returnColor(int lev)
    {
        Color returnVal = Color.white;
        // The band index comes from GameManager.returnInvideIndex with 5. It is clamped to the
        // last ReturnColors entry, so values past the table reuse the final color.
        int returnIndex = GameManager.returnInvideIndex(lev, 5);
        if (returnIndex > ReturnColors.Length - 1)
            returnIndex = ReturnColors.Length - 1;

        returnVal = ReturnColors[returnIndex];
        return returnVal;

    }




    /// <summary>
    /// Indices 0 to 4 add ten levels to one track and index 5 adds ten to all five. Index 6 calls
    /// DataManager.OnPurchasedNoADS and index 7 calls DataManager.OnPurchasedDoubleCoin. Gold is
    /// not touched.
    /// </summary>
    public void SuccessPurchaseByinapp(int index)
    {
        switch (index)
        {
            case 0:
                DataManager.Upgrade_1_5 += 10;
                break;
            case 1:
                DataManager.Upgrade_5_10 += 10;

                break;

            case 2:
                DataManager.Upgrade_10_15 += 10;

                break;

            case 3:
                DataManager.Upgrade_15_20 += 10;

                break;

            case 4:
                DataManager.Upgrade_20_25 += 10;
                break;

            case 5:
                DataManager.Upgrade_1_5 += 10;
                DataManager.Upgrade_5_10 += 10;
                DataManager.Upgrade_10_15 += 10;

                DataManager.Upgrade_15_20 += 10;
                DataManager.Upgrade_20_25 += 10;
                break;

            case 6:
                DataManager.OnPurchasedNoADS();
                break;

            case 7:
                DataManager.OnPurchasedDoubleCoin();
                break;
        }

        // The feedback runs after the data update so that SetLevelText reads the new levels. Index
        // 5 refreshes all five rows and punches one shared label.
        if (index == 5)
        {
            for (int i = 0; i < 5; i++)
            {
                SetLevelText(i, true);
            }

            WeAreTheWorldText.DOKill();
            WeAreTheWorldText.localScale = TextDefault;
            WeAreTheWorldText.DOPunchScale(TextDefault, 1.0f, 10, 1);
        }
        else if (index == 0 || index == 1 || index == 2 || index == 3 || index == 4)
        {
            SetLevelText(index, true);
        }

        else if (index == 6)
        {
            NoadsGetText.DOKill();
            NoadsGetText.localScale = TextDefault;
            NoadsGetText.DOPunchScale(TextDefault, 1.0f, 10, 1);
        }
        else if (index == 7)
        {
            DoubleCoinGetText.DOKill();
            DoubleCoinGetText.localScale = TextDefault;
            DoubleCoinGetText.DOPunchScale(TextDefault, 1.0f, 10, 1);

        }

    }


    public void SetLevelText(int index, bool doAnimation)
    {
        int levelval = returnGoodsLevel(index);
        // The price is derived from the current level and cached here, so PurchaseByGold charges
        // exactly what costTexts shows.
        int costVal = GameManager.returnCost(levelval, Enums.ShopDefaultCost, 5, 500, 100);
        savedCosts[index] = costVal;

        costTexts[index].text = string.Format("{0}", costVal);
        // Levels are stored from zero and shown plus one, so a stored 0 reads "LEVEL 1".
        levelTexts[index].text = string.Format("LEVEL {0}", levelval + 1);
        // The raw stored level is passed in, which matches the zero-based lev that
        // SetBonusPercentageTexts expects.
        SetBonusPercentageTexts(index, levelval);

        if (doAnimation)
        {
            Transform cttp = costTexts[index].transform;
            Transform lvtp = levelTexts[index].transform;
            Transform ntp = nameTexts[index].transform;

            // All three labels are killed and reset first so that a new punch never compounds a
            // half-finished one.
            cttp.DOKill();
            lvtp.DOKill();
            ntp.DOKill();

            ntp.localScale = TextDefault;
            lvtp.localScale = TextDefault;
            cttp.localScale = TextDefault;

            ntp.DOPunchScale(TextDefault, 1.0f, 10, 1);
            // The delays of 0, 0.05 and 0.10 seconds make the name, level and cost labels pop one
            // after another.
            lvtp.DOPunchScale(TextDefault, 1.0f, 10, 1).SetDelay(0.05f);
            cttp.DOPunchScale(TextDefault, 1.0f, 10, 1).SetDelay(0.10f);
        }

    }

    /// <summary>
    /// Maps item indices 0 to 4 to the five upgrade fields; any other index returns 0, which prices
    /// and labels it as level 1.
    /// </summary>
    public int returnGoodsLevel(int index)
    {
        int returnVal = 0;
        switch (index)
        {
            case 0:
                returnVal = DataManager.Upgrade_1_5;
                break;

            case 1:
                returnVal = DataManager.Upgrade_5_10;
                break;


            case 2:
                returnVal = DataManager.Upgrade_10_15;
                break;

            case 3:
                returnVal = DataManager.Upgrade_15_20;
                break;

            case 4:
                returnVal = DataManager.Upgrade_20_25;
                break;
        }
        return returnVal;
    }
}
