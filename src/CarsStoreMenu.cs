/*
 * Drives the car shop screen. Each LateUpdate it reads the index chosen by the drag control and
 * fills the name, health, hit-rate, stunt and price widgets from the matching CarInfo entry. From
 * there the player can pay with in-game money, start a real-money store purchase through Unibill,
 * or watch a rewarded video. In-game purchases deduct PlayerInformation.Money and record ownership
 * at once, while store purchases only begin here and are recorded later, when Unibill raises its
 * completion event. While the menu is open, a one-second poll decides whether the video button
 * shows and which reward it offers; oldCarIndex is the shared cursor that the purchase, choose and
 * display methods read.
 */
using Unibill;
using UnityEngine;
using UnityEngine.UI;

public class CarsStoreMenu : MonoBehaviour
{
    [SerializeField]
    private LDrag lDrag;
    [SerializeField]
    private UILabel carName_UILabel;
    [SerializeField]
    private UILabel hp_UILabel;
    [SerializeField]
    private UILabel carHitRate_UILabel;
    [SerializeField]
    private UILabel carStunt_UILabel;
    [SerializeField]
    private UILabel carNeedMoney_Money_UILabel;
    [SerializeField]
    private UILabel carNeedMoney_Cash_UILabel;
    [SerializeField]
    private UILabel playerMoney_UILabel;
    [SerializeField]
    private int oldCarIndex = -1;
    [SerializeField]
    public CarInfo[] carInfos;
    [SerializeField]
    private GameObject buyCarButton;
    [SerializeField]
    private GameObject chooseCarButton;
    [SerializeField]
    private GameObject[] hps;
    [SerializeField]
    private AudioClip gotNewCarSound;
    [SerializeField]
    private AudioClip notEnoughMoneySound;
    /// <summary>
    /// Slot of hps shown last, so SetHp can hide it before showing the next one; it starts at slot
    /// 0.
    /// </summary>
    private int oldHpIndex;
    [SerializeField]
    private AD ad;
    [SerializeField]
    private GameObject waterVideo;
    [SerializeField]
    private UILabel watchVideoMoney_UILabel;
    [SerializeField]
    private UIButtonEffect watchVideo_UIButtonEffect;
    [SerializeField]
    private GameManager gameManager;
    /// <summary>
    /// Video state last applied to the UI: 0 no ad, 1 Unity ad worth +100, 2 Google ad worth +20,
    /// and -1 after a reward so the next CheckAD tick reapplies whatever is available.
    /// </summary>
    private int adIndex;



    /// <summary>
    /// Shows the menu with the current balance and moves the drag control to the car in use; the
    /// pending CheckAD repeat is cancelled before a new one starts, so opening twice does not run
    /// two polls.
    /// </summary>
    public void OpenMenu()
    {
        gameObject.SetActive(true);
        playerMoney_UILabel.text = PlayerInformation.Money.ToString();
        lDrag.SetNowIndex(PlayerInformation.usingCarIndex);
        CancelInvoke("CheckAD");
        InvokeRepeating("CheckAD", 1, 1);
    }

    public void CloseMenu()
    {
        // The poll is stopped before hiding so no ad check runs for a closed menu.
        CancelInvoke("CheckAD");
        this.gameObject.SetActive(false);
    }

    private void UpdateCarUIsInfo()
    {
        // Assigning the key and then toggling the label object off and on re-enables its
        // components, so the localized name is applied for the new key; the stunt label below
        // follows the same pattern.
        carName_UILabel.GetComponent<UILocalize>().key = carInfos[oldCarIndex].carName;
        carName_UILabel.gameObject.SetActive(false);
        carName_UILabel.gameObject.SetActive(true);
        SetHp();
        carHitRate_UILabel.text = carInfos[oldCarIndex].hitRate.ToString() + "%";
        carStunt_UILabel.GetComponent<UILocalize>().key = carInfos[oldCarIndex].stunt;
        carStunt_UILabel.gameObject.SetActive(false);
        carStunt_UILabel.gameObject.SetActive(true);

        // Cars with a coin price show the coin group and push the cash group right to x 130; a
        // money value of 0 or less hides the coin group and centres the cash group at x 0.
        if (carInfos[oldCarIndex].money > 0)
        {
            carNeedMoney_Money_UILabel.transform.parent.gameObject.SetActive(true);
            carNeedMoney_Money_UILabel.text = carInfos[oldCarIndex].money.ToString();
            carNeedMoney_Cash_UILabel.transform.parent.transform.localPosition = new Vector3(130, 0, 0);
        }
        else
        {
            carNeedMoney_Money_UILabel.transform.parent.gameObject.SetActive(false);
            carNeedMoney_Cash_UILabel.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
        }
        carNeedMoney_Cash_UILabel.text = carInfos[oldCarIndex].cash.ToString() + " $";

        string price = " ";
        if (1 == oldCarIndex)
        {
            price = "1元";
        }
        else if (2 == oldCarIndex)
        {
            price = "1元";
        }
        else if (3 == oldCarIndex)
        {
            price = "1元";
        }
        else if (4 == oldCarIndex)
        {
            price = "2元";
        }
        else if (5 == oldCarIndex)
        {
            price = "2元";
        }
        else if (6 == oldCarIndex)
        {
            price = "2元";
        }
        else if (7 == oldCarIndex)
        {
            price = "3元";
        }
        else if (8 == oldCarIndex)
        {
            price = "3元";
        }
        else if (9 == oldCarIndex)
        {
            price = "3元";
        }
        else if (10 == oldCarIndex)
        {
            price = "4元";
        }
        else if (11 == oldCarIndex)
        {
            price = "4元";
        }
        else if (12 == oldCarIndex)
        {
            price = "4元";
        }
        else if (13 == oldCarIndex)
        {
            price = "5元";
        }
        else if (14 == oldCarIndex)
        {
            price = "6元";
        }
        else if (15 == oldCarIndex)
        {
            price = "6元";
        }
        else if (16 == oldCarIndex)
        {
            price = "8元";
        }
        else if (17 == oldCarIndex)
        {
            price = "10元";
        }
        else if (18 == oldCarIndex)
        {
            price = "12元";
        }
        else if (19 == oldCarIndex)
        {
            price = "15元";
        }
        else if (20 == oldCarIndex)
        {
            price = "18元";
        }
        else if (21 == oldCarIndex)
        {
            price = "20元";
        }

        carNeedMoney_Cash_UILabel.text = price;
        carNeedMoney_Cash_UILabel.text = "观看免费获得";
    }

    /// <summary>
    /// Maps health 1 to 5 onto slots 0 to 4; any other value, e.g. hp 8, shows slot 5 and writes "x
    /// 8" into the hp label. Each branch hides the slot recorded in oldHpIndex before showing the
    /// new one, so of those two only the new icon stays on.
    /// </summary>
    private void SetHp()
    {
        switch (carInfos[oldCarIndex].hp)
        {
            case 1:
                hps[oldHpIndex].SetActive(false);
                hps[0].SetActive(true);
                oldHpIndex = 0;
                break;
            case 2:
                hps[oldHpIndex].SetActive(false);
                hps[1].SetActive(true);
                oldHpIndex = 1;
                break;
            case 3:
                hps[oldHpIndex].SetActive(false);
                hps[2].SetActive(true);
                oldHpIndex = 2;
                break;
            case 4:
                hps[oldHpIndex].SetActive(false);
                hps[3].SetActive(true);
                oldHpIndex = 3;
                break;
            case 5:
                hps[oldHpIndex].SetActive(false);
                hps[4].SetActive(true);
                oldHpIndex = 4;
                break;
            default:
                hp_UILabel.text = "x " + carInfos[oldCarIndex].hp.ToString();
                hps[oldHpIndex].SetActive(false);
                hps[5].SetActive(true);
                oldHpIndex = 5;
                break;
        }
    }

    private void IsOwn()
    {
        // Hides the buy button and shows the choose button; LateUpdate and both purchase-success
        // paths end in this state.
        buyCarButton.SetActive(false);
        chooseCarButton.SetActive(true);
    }

    /// <summary>
    /// Pays with in-game money: a balance equal to the price is enough, e.g. a balance of 500 buys
    /// a car priced 500 and leaves 0; a short balance plays the refusal sound and changes nothing.
    /// </summary>
    public void BuyCarByMoney()
    {
        if (IsEnoughMoney(carInfos[oldCarIndex].money))
        {
            BuyCarSucceedByMoney();
        }
        else
        {
            AudioSource.PlayClipAtPoint(notEnoughMoneySound, Vector3.zero);
            BuyCarFailure();
        }
    }

    /// <summary>
    /// Starts the real-money store purchase for the product tied to the selected index, 1 to 21;
    /// index 0 or any other value starts none. Ownership is not granted here, only in onPurchased
    /// once the store reports success.
    /// </summary>
    public void BuyCarByDollar()
    {
        Debug.Log(oldCarIndex);
        if (oldCarIndex == 1)
        {
            BuyIceCream();
        }
        if (oldCarIndex == 2)
        {
            BuyOldCar();

        }
        if (oldCarIndex == 3)
        {
            BuyTow();
        }
        if (oldCarIndex == 4)
        {
            BuyLimo();
        }
        if (oldCarIndex == 5)
        {
            BuyBigTruck();
        }
        if (oldCarIndex == 6)
        {
            BuyBus();
        }
        if (oldCarIndex == 7)
        {
            BuyTaxi();
        }
        if (oldCarIndex == 8)
        {
            BuyCop();
        }
        if (oldCarIndex == 9)
        {
            BuyAmbo();
        }
        if (oldCarIndex == 10)
        {
            BuySWAT();
        }
        if (oldCarIndex == 11)
        {
            BuyMixerTruck();
        }
        if (oldCarIndex == 12)
        {
            BuyDumpTruck();
        }
        if (oldCarIndex == 13)
        {
            BuyFuelTruck();
        }
        if (oldCarIndex == 14)
        {
            BuyTruckMedic();
        }
        if (oldCarIndex == 15)
        {
            BuyFire();
        }
        if (oldCarIndex == 16)
        {
            BuyHammer();
        }
        if (oldCarIndex == 17)
        {
            BuyAmorCar();
        }
        if (oldCarIndex == 18)
        {
            BuyAPC();
        }
        if (oldCarIndex == 19)
        {
            BuyTankA();
        }
        if (oldCarIndex == 20)
        {
            BuyTankB();
        }
        if (oldCarIndex == 21)
        {
            BuyTankC();
        }


    }





    private bool IsEnoughMoney(int needMoney)
    {
        if (PlayerInformation.Money >= needMoney)
            return true;
        else
            return false;
    }

    private void BuyCarFailure()
    {
        
    }

    /// <summary>
    /// Deducts the price before BuyCar records ownership, then refreshes the balance label, swaps
    /// to the choose button and plays the reward sound and spin.
    /// </summary>
    private void BuyCarSucceedByMoney()
    {
        PlayerInformation.Money -= carInfos[oldCarIndex].money;

        PlayerInformation.BuyCar(oldCarIndex);
        playerMoney_UILabel.text = PlayerInformation.Money.ToString();
        IsOwn();
        BuyCarAnimation();
    }

    private void BuyCarAnimation()
    {
        AudioSource.PlayClipAtPoint(gotNewCarSound, Vector3.zero);
        // The spin tween sits on the car's own CarInfo object, and ResetToBeginning lets it replay
        // from its first frame even after an earlier purchase left it finished.
        TweenRotation t = carInfos[oldCarIndex].GetComponent<TweenRotation>();
        t.ResetToBeginning();
        t.Play();
    }

    /// <summary>
    /// Used for store purchases: records ownership of the car at oldCarIndex when the completion
    /// event arrives, and leaves the money balance untouched.
    /// </summary>
    private void BuyCarSucceedByDollar()
    {
        PlayerInformation.BuyCar(oldCarIndex);
        IsOwn();
    }


    public void ChooseCar()
    {
        // Selects the current car together with the colour its CarChangeColor component is using.
        PlayerInformation.ChooseCar(oldCarIndex, carInfos[oldCarIndex].GetComponent<CarChangeColor>().usingColor);
    }

    /// <summary>
    /// Polls the drag control once per frame, after Update; a change of index refreshes the whole
    /// panel and resets the buttons.
    /// </summary>
    void LateUpdate()
	{
        if (lDrag.nowIndex != oldCarIndex)
        {
            oldCarIndex = lDrag.nowIndex;
            UpdateCarUIsInfo();
            IsOwn();
        }

    }

    void Start()
    {
        // Without the inventory resource the menu logs an error, disables itself and never hooks
        // any Unibill event; otherwise every handler is registered before Initialise, so early
        // callbacks reach them.
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable " +
                "inventory within the inventory editor!");
            gameObject.SetActive(false);
            return;
        }

        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseCancelled += onCancelled;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseDeferred += onDeferred;
        // Download progress, failure and completion are only logged.
        Unibiller.onDownloadProgressedEvent += (item, progress) => { Debug.Log(item.name + " " + progress); };
        Unibiller.onDownloadFailedEvent += (arg1, arg2) => { Debug.LogError(arg2); };
        Unibiller.onDownloadCompletedEventString += (obj, dir) => { Debug.Log("Completed download: " + obj.name); };
        Unibiller.Initialise(null);
    }

    void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);

    }


    void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");

    }

    /// <summary>
    /// Every recognised product id leads to the same call, which grants the car at oldCarIndex as
    /// it stands when the event arrives rather than one chosen from the id; an unrecognised id only
    /// reaches the log lines.
    /// </summary>
    void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);

        if (e.PurchasedItem.Id == "carsbattle.small4x4")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.icecreamtruck")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.oldcar")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.towcar")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.limo")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.bigtruck")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.bus")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.taxi")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.cop")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.ambo")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.swat")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.mixertruck")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.dumptruck")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.fueltruck")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.truckmedic")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.hammer")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.amorcar")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.apc")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.tanka")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.tankb")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.tankc")
        {
            BuyCarSucceedByDollar();
        }
        if (e.PurchasedItem.Id == "carsbattle.firetruck")
        {
            BuyCarSucceedByDollar();
        }
        

        Debug.Log(string.Format("{0} has now been purchased {1} times.",
                    e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
    }

    /// <summary>
    /// Cancelled, deferred and failed purchases only log, leaving ownership and balance unchanged.
    /// </summary>
    void onCancelled(PurchasableItem item)
    {
        Debug.Log("Purchase cancelled: " + item.Id);
    }

    void onDeferred(PurchasableItem item)
    {
        Debug.Log("Purchase deferred blud: " + item.Id);
    }

    void onFailed(PurchasableItem item)
    {
        Debug.Log("Purchase failed: " + item.Id);
    }

	public void Update (){

	}

    /// <summary>
    /// Each Buy method starts a store purchase by product id, and onPurchased compares against the
    /// same ids, so renaming an id means renaming it in both places.
    /// </summary>
    public void Buy4x4()
    {
        Unibiller.initiatePurchase("carsbattle.small4x4", string.Empty);
    }



    public void BuyIceCream()
    {
        Unibiller.initiatePurchase("carsbattle.icecreamtruck", string.Empty);
    }

    public void BuyOldCar()
    {
        Unibiller.initiatePurchase("carsbattle.oldcar", string.Empty);
    }

    public void BuyTow()
    {
        Unibiller.initiatePurchase("carsbattle.towcar", string.Empty);
    }

    public void BuyLimo()
    {
        Unibiller.initiatePurchase("carsbattle.limo", string.Empty);
    }
    public void BuyBigTruck()
    {
        Unibiller.initiatePurchase("carsbattle.bigtruck", string.Empty);
    }
    public void BuyBus()
    {
        Unibiller.initiatePurchase("carsbattle.bus", string.Empty);
    }
    public void BuyTaxi()
    {
        Unibiller.initiatePurchase("carsbattle.taxi", string.Empty);
    }
    public void BuyCop()
    {
        Unibiller.initiatePurchase("carsbattle.cop", string.Empty);
    }
    public void BuyAmbo()
    {
        Unibiller.initiatePurchase("carsbattle.ambo", string.Empty);
    }
    public void BuySWAT()
    {
        Unibiller.initiatePurchase("carsbattle.swat", string.Empty);
    }
    public void BuyMixerTruck()
    {
        Unibiller.initiatePurchase("carsbattle.mixertruck", string.Empty);
    }
    public void BuyDumpTruck()
    {
        Unibiller.initiatePurchase("carsbattle.dumptruck", string.Empty);
    }
    public void BuyFuelTruck()
    {
        Unibiller.initiatePurchase("carsbattle.fueltruck", string.Empty);
    }
    public void BuyTruckMedic()
    {
        Unibiller.initiatePurchase("carsbattle.truckmedic", string.Empty);
    }
    public void BuyFire()
    {
        Unibiller.initiatePurchase("carsbattle.firetruck", string.Empty);
    }
    public void BuyHammer()
    {
        Unibiller.initiatePurchase("carsbattle.hammer", string.Empty);
    }
    public void BuyAmorCar()
    {
        Unibiller.initiatePurchase("carsbattle.amorcar", string.Empty);
    }
    public void BuyAPC()
    {
        Unibiller.initiatePurchase("carsbattle.apc", string.Empty);
    }
    public void BuyTankA()
    {
        Unibiller.initiatePurchase("carsbattle.tanka", string.Empty);
    }
    public void BuyTankB()
    {
        Unibiller.initiatePurchase("carsbattle.tankb", string.Empty);
    }
    public void BuyTankC()
    {
        Unibiller.initiatePurchase("carsbattle.tankc", string.Empty);
    }

    /// <summary>
    /// Runs every second while the menu is open, and the Unity ad takes priority over the Google
    /// ad. The UI changes only when the state does; e.g. adIndex -1 with a Unity ad available
    /// becomes 1, shows the button, writes +100 and sets the yellow highlight.
    /// </summary>
    public void CheckAD()
    {
        if (ad.HasUnityAD())
        {
            if (adIndex != 1)
            {
                adIndex = 1;
                waterVideo.SetActive(true);
                watchVideoMoney_UILabel.text = "+100";
                watchVideo_UIButtonEffect.spriteName_highlight = "Button_Yellow";
            }
        }
        else if (ad.HasGoogleAD())
        {
            if (adIndex != 2)
            {
                adIndex = 2;
                waterVideo.SetActive(true);
                watchVideoMoney_UILabel.text = "+20";
                watchVideo_UIButtonEffect.spriteName_highlight = "Button_Green";
            }
        }
        else
        {
            if (adIndex != 0)
            {
                adIndex = 0;
                waterVideo.SetActive(false);
            }
        }
    }

    public void WatchVideo()
    {
        // Chooses the reward callback from the state last applied by CheckAD; in state 0 or -1
        // nothing plays.
        if (adIndex == 1)
            ad.WatchVideo(1, WatchVideoFinished);
        else if (adIndex == 2)
            ad.WatchVideo(2, WatchVideoFinished_30);
    }

    /// <summary>
    /// Grants 100, hides the button and sets adIndex to -1 so the next CheckAD tick re-evaluates
    /// availability; ShowPlayerMoney refreshes the balance label half a second later.
    /// </summary>
    public void WatchVideoFinished()
    {
        PlayerInformation.Money += 100;
        waterVideo.SetActive(false);
        Invoke("ShowPlayerMoney", 0.5f);
        adIndex = -1;
    }

    /// <summary>
    /// Same flow as WatchVideoFinished, but grants 20, the reward for provider 2.
    /// </summary>
    public void WatchVideoFinished_30()
    {
        PlayerInformation.Money += 20;
        waterVideo.SetActive(false);
        Invoke("ShowPlayerMoney", 0.5f);
        adIndex = -1;
    }

    /// <summary>
    /// Plays the coin sound, restarts the label's scale tween and writes the new balance.
    /// </summary>
    private void ShowPlayerMoney()
    {
        gameManager.PlayGetMoneySound();
        playerMoney_UILabel.gameObject.SetActive(true);
        TweenScale t = playerMoney_UILabel.GetComponent<TweenScale>();
        t.ResetToBeginning();
        t.Play();
        playerMoney_UILabel.text = PlayerInformation.Money.ToString();
    }
}
