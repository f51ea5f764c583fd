/*
 * Drives a case-opening screen. Presenting it stores the case and its type, and opening fills the
 * name, prices and icon sprites from that case and resets the pooled scroll elements. Pressing
 * open hides the case and key art, and a DOTween tween runs scrollSpeed down from 2500 to 0. When
 * the tween ends, the item under the indicator is read and shown in the shared award view, with
 * gold results swapped for a knife drawn from the inventory. Closing that award view raises the
 * opening counters, and ResetScreen restores the art and refills every pool element through
 * GetRandomItem.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;
using DG.Tweening;


public class CaseOpeningViewController : FMGUIViewController<CaseOpeningViewController>
{
	/// <summary>
	/// Each chance is a percentage of a roll in [0, 100) and also serves as the tier's identity,
	/// because GetRandomItem tells tiers apart by comparing values, so the four constants must stay
	/// distinct.
	/// </summary>
	public const double purpleDropChance = 15;
	public const double pinkDropChance = 10; 
	public const double redDropChance = 4;
	public const double goldDropChance = 1;
	/// <summary>
	/// Set in Start, so GetRandomItem needs Start to have run first.
	/// </summary>
	private double[] dropchances;
    /// <summary>
    /// One shared generator for the tier roll; the item inside a tier is picked with
    /// UnityEngine.Random instead.
    /// </summary>
    private static readonly System.Random rng = new System.Random();
    public ItemIndicator indicator;
    public enum CaseType {Regular, Sticker, Souvenir}
    public CaseCollectionView collectionView;
    public AudioClip openingSound;
    public Image caseImage;
    public Image keyImage;
    public Text casePriceText;
    public Text keyPriceText;
    /// <summary>
    /// Defaults to Regular and is replaced by each PresentViewController call; it is passed on to
    /// the collection view and the award view.
    /// </summary>
    private CaseType casetype = CaseType.Regular;
    public Case currentCase;
    public Text caseNameLabel;
    public  GameObject hideOverlay;
    public Transform upperContentContainer;
    /// <summary>
    /// Filled in Start; OnViewControllerOpened and ResetScreen walk this array to reset each
    /// element.
    /// </summary>
    public ScrollViewPoolElement[] poolElements;
    private AudioSource audiosource;
    public ScrollRect scroller;
    public bool isScrolling;
    /// <summary>
    /// Seconds the slowdown tween in OpenCaseBtnPressed lasts before ScrollingFinished runs.
    /// </summary>
    public float scrollingTime = 7.5f;
    /// <summary>
    /// Tweened from 2500 to 0 during a spin and set to 0 by ResetScreen.
    /// </summary>
    public float scrollSpeed = 150f;
    private bool slowingDown = false;
    private Vector2 scrollPreviousPos;

    public override string ResourceName
    {
        get
        {
            return "CaseOpeningViewController";
        }
    }

    void Start () {
		// GetComponentsInChildren with no arguments skips inactive children, so only pool elements
		// active when Start runs are captured.
		poolElements = gameObject.transform.GetComponentsInChildren<ScrollViewPoolElement>();
       
		// Order matters here. GetRandomItem takes the first entry whose running total beats the roll, so
		// the list must run from rarest to most common.
		dropchances = new double[4] { goldDropChance, redDropChance, pinkDropChance, purpleDropChance };
        audiosource = GetComponent<AudioSource>();
	}

    /// <summary>
    /// Recycles an element: it moves 1050 units along x from its current anchored position and
    /// takes a freshly rolled item, so the strip keeps showing new items from the same objects.
    /// </summary>
    void HandleEElementNeedsReset(ScrollViewPoolElement element)
    {
        element.transform.GetComponent<RectTransform>().anchoredPosition = element.transform.GetComponent<RectTransform>().anchoredPosition + new Vector2(1050, 0);
        element.GetComponent<ItemIcon>().InitWithData(GetRandomItem());
    }

    /// <summary>
    /// Rolls a value in [0, 100) and checks it against the chances added up from rarest to most
    /// common: below 1 gold, below 5 red, below 15 pink, below 30 purple. A roll of 3 fails gold and
    /// passes red, so it gives a red item. A roll of 3 with no red items skips red and passes pink.
    /// Rolls of 30 or more give blue.
    /// </summary>
    public ItemData GetRandomItem()
    {
        ItemData returnitem = null;

        var val = rng.NextDouble() * 100;

        var foundItem = false;
        var threshold = 0.0;
        for (var i=0; i<dropchances.Length; i++)
        {
            // The chances add up as the loop goes, so the odds are 1% gold, 4% red, 10% pink and
            // 15% purple, and the remaining 70% is blue.
            threshold += dropchances[i];
            if (threshold > val)
            {
                // An empty tier continues the loop, and the next tier's larger running total still
                // beats the roll, so the empty tier's share falls to the next tier and, after
                // purple, to blue.
                if (dropchances[i] == purpleDropChance)
                {
                    if (currentCase.Purple.Count == 0)
                        continue;
                    returnitem = currentCase.Purple[UnityEngine.Random.Range(0, currentCase.Purple.Count)];
                }
                else if (dropchances[i] == pinkDropChance)
                {
                    if (currentCase.Pink.Count == 0)
                        continue;
                    returnitem = currentCase.Pink[UnityEngine.Random.Range(0, currentCase.Pink.Count)];
                }
                else if (dropchances[i] == goldDropChance)
                {
                    if (currentCase.Gold.Count == 0)
                        continue;
                    returnitem = currentCase.Gold[UnityEngine.Random.Range(0, currentCase.Gold.Count)];
                }
                else if (dropchances[i] == redDropChance)
                {
                    if (currentCase.Red.Count == 0)
                        continue;
                    returnitem = currentCase.Red[UnityEngine.Random.Range(0, currentCase.Red.Count)];
                }
                foundItem = true;
                break;
            }
        }
        // Reached when the roll is 30 or more, or when every tier from the matching one through
        // purple was empty.
        if (!foundItem)
            returnitem = currentCase.Blue[UnityEngine.Random.Range(0, currentCase.Blue.Count)];
        
        return returnitem;
    }

    /// <summary>
    /// The case and type read here come from PresentViewController.
    /// </summary>
    protected override void OnViewControllerOpened()
    {
        base.OnViewControllerOpened();
        caseNameLabel.text = currentCase.caseName;
        collectionView.LoadCaseItems(currentCase.caseName, casetype);
        // Without a texture the image is made fully transparent and its price text cleared, while
        // the object itself stays active.
        if (currentCase.icons.CaseIconImage != null)
        {
            caseImage.color = Color.white;
            // The sprite spans the whole texture, and its pivot sits at the centre, (0.5, 0.5).
            caseImage.sprite = Sprite.Create(currentCase.icons.CaseIconImage, new Rect(0, 0, currentCase.icons.CaseIconImage.width, currentCase.icons.CaseIconImage.height), Vector2.one / 2);
            casePriceText.text = "$"+currentCase.casePrice.ToString();
        }else
        {
            caseImage.color = new Color(0,0,0,0);
            casePriceText.text = string.Empty;
        }

        if (currentCase.icons.KeyIconImage == null)
        {
            keyImage.color = new Color(0,0,0,0);
            keyPriceText.text = string.Empty;
        }else
        {
            keyImage.color = Color.white;
            keyImage.sprite = Sprite.Create(currentCase.icons.KeyIconImage, new Rect(0, 0, currentCase.icons.KeyIconImage.width, currentCase.icons.KeyIconImage.height), Vector2.one / 2);
            keyPriceText.text = "$" + currentCase.keyPrice.ToString();
        }
        Debug.Log("CaseOpeningViewController Opened -> poolElements length: " + poolElements.Length);
        for (int i = 0; i < poolElements.Length; i++)
        {
            Debug.Log("Poolelement parent name : " + poolElements[i].transform.parent.name);
            poolElements[i].Reset();
        }
        // DOTween.Clear kills every tween DOTween holds, not only this view's, so a slowdown tween
        // still running from an earlier spin stops and its ScrollingFinished callback does not
        // run.
        DOTween.Clear();
    }

    public void PresentViewController(Case withCaseData)
    {
        PresentViewController(withCaseData, CaseType.Regular);
    }

    /// <summary>
    /// Stores the case and type before the base presentation so the open handler reads the new
    /// case.
    /// </summary>
    public void PresentViewController(Case withCaseData, CaseType type)
    {
        currentCase = withCaseData;
        casetype = type;
        base.PresentViewController();
    }

    /// <summary>
    /// Starts a spin: the speed jumps to 2500 and eases in and out down to 0 over scrollingTime
    /// seconds, 7.5 by default, and then ScrollingFinished runs.
    /// </summary>
    public void OpenCaseBtnPressed()
    {
        audiosource.PlayOneShot(openingSound);
        hideOverlay.SetActive(false);
        keyImage.gameObject.SetActive(false);
        keyPriceText.gameObject.SetActive(false);
        caseImage.gameObject.SetActive(false);
        casePriceText.gameObject.SetActive(false);
        isScrolling = true;
        indicator.gameObject.SetActive(true);
        scrollSpeed = 2500;
        DOTween.To(() => scrollSpeed, x => scrollSpeed = x, 0, scrollingTime).SetEase(Ease.InOutQuad).OnComplete(ScrollingFinished);
    }

    /// <summary>
    /// Undoes the hiding done in OpenCaseBtnPressed and redraws the case and key art. Unlike the
    /// open handler, it also gives each pool element a newly rolled item.
    /// </summary>
    private void ResetScreen()
    {
        scrollSpeed = 0;
        caseNameLabel.text = currentCase.caseName;
        hideOverlay.SetActive(true);
        caseImage.gameObject.SetActive(true);
        keyImage.gameObject.SetActive(true);
        casePriceText.gameObject.SetActive(true);
        keyPriceText.gameObject.SetActive(true);

        if (currentCase.icons.CaseIconImage != null)
        {
            caseImage.color = Color.white;
            caseImage.sprite = Sprite.Create(currentCase.icons.CaseIconImage, new Rect(0, 0, currentCase.icons.CaseIconImage.width, currentCase.icons.CaseIconImage.height), Vector2.one / 2);
            casePriceText.text = "$" + currentCase.casePrice.ToString();
        }
        else
        {
            caseImage.color = new Color(0, 0, 0, 0);
            casePriceText.text = string.Empty;
        }

        if (currentCase.icons.KeyIconImage == null)
        {
            keyImage.color = new Color(0, 0, 0, 0);
            keyPriceText.text = string.Empty;
        }
        else
        {
            keyImage.color = Color.white;
            keyImage.sprite = Sprite.Create(currentCase.icons.KeyIconImage, new Rect(0, 0, currentCase.icons.KeyIconImage.width, currentCase.icons.KeyIconImage.height), Vector2.one / 2);
            keyPriceText.text = "$" + currentCase.keyPrice.ToString();
        }
        Debug.Log("CaseOpeningViewController Opened -> poolElements length: " + poolElements.Length);
        for (int i = 0; i < poolElements.Length; i++)
        {
            Debug.Log("Poolelement parent name : " + poolElements[i].transform.parent.name);
            poolElements[i].Reset();
            poolElements[i].SetRandData(GetRandomItem());
        }
    }

    /// <summary>
    /// Runs when the slowdown tween completes; the result is whatever item the indicator reports.
    /// </summary>
    private void ScrollingFinished()
    {
        ItemData data = indicator.GetCurrentItemData();
        Debug.Log("ScrollingFinished item found: " + data.weaponType + " " + data.skinName + " Rarity: " + data.rarity.ToString());
        string rarityName = null;
        switch (data.rarity)
        {
            case ItemData.ITEMRARITY.BLUE:
                rarityName = "Mil-Spec";
                break;
            case ItemData.ITEMRARITY.PURPLE:
                rarityName = "Restricted";
                break;
            case ItemData.ITEMRARITY.PINK:
                rarityName = "Classified";
                break;
            case ItemData.ITEMRARITY.RED:
                rarityName = "Covert";
                break;
            case ItemData.ITEMRARITY.GOLD:
                rarityName = "Exceedingly Rare";
                break;
            default:
                rarityName = "Unspecified";
                break;
        }
        var isKnife = false;
        string knifeTypeName = null;

        // A gold result with no skin name becomes a random knife from the inventory. Its shown
        // type is the weapon type with "? " removed and then all whitespace removed, so "A B"
        // becomes "AB".
        if (data.rarity == ItemData.ITEMRARITY.GOLD && string.IsNullOrEmpty(data.skinName))
        {
            data = Inventory.GetRandomKnife();
            knifeTypeName = data.weaponType.Replace("? ", string.Empty);
            knifeTypeName = System.Text.RegularExpressions.Regex.Replace(knifeTypeName, @"\s+", "");
            isKnife = true;
        }
        else if (data.rarity == ItemData.ITEMRARITY.GOLD)
        {
            // A gold result with a skin name uses that name, with spaces removed, as the key into
            // Inventory.Knives and draws one knife from that list; the same spaceless name is
            // shown as the knife type.
            data.skinName = data.skinName.Replace(" ", string.Empty);
            knifeTypeName = data.skinName;
            var knife = Inventory.Knives[data.skinName];
            data = knife[UnityEngine.Random.Range(0, knife.Count)];
            if (data.weaponType.Contains("?"))
            {
                data.weaponType = data.weaponType.Replace("?", "*");
            }
            Debug.Log("Inside item: " + data.weaponType + " " + data.skinName + " Rarity: " + data.rarity.ToString());
            isKnife = true;
        }
        
        // The handler removes itself when the award view closes, so each opening is counted once and
        // later award views (daily reward, rank reward, trade-up) do not run it again.
        Action<IViewController> awardClosed = null;
        awardClosed = (IViewController obj) =>
        {
            ZALVITIASingletonBase<ItemAwardView>.Instance.EViewControllerClosed -= awardClosed;
            RankSystem.CaseOpened++;
            ZALVITIASingletonBase<AdManager>.Instance.CasesOpened++;
            ResetScreen();
        };
        // Regular items go to the award view with the case name and type, while knives go with the
        // knife type name instead.
        if (!isKnife)
        {
            ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController(data, currentCase.caseName, casetype);
            Debug.Log("Not Gold item: " + data.weaponType +"currentCase name: "+currentCase.caseName);
        }
        else
        {
            ZALVITIASingletonBase<ItemAwardView>.Instance.PresentViewController(knifeTypeName, data);
            Debug.Log("Was Gold item : " + data.weaponType +"knifetype: "+ knifeTypeName);
        }
        // Subscribed after presenting, so the handler runs on the next close of the award view.
        ZALVITIASingletonBase<ItemAwardView>.Instance.EViewControllerClosed += awardClosed;

    }
}
