/*
 * Lists the free gift bag and any other gift bags on the gift tab. Start shows the free bag block
 * only while it is live and disables its button if it was already claimed; the other bags become
 * table cells. Claiming goes through a gift popup whose confirm callback stores the items once.
 */
using UnityEngine;

public class UIActivityController_3 : MonoBehaviour
{
    public GameObject giftFree;
    public GameObject buttonGet;
    public UITable table;

    void Start()
    {
        if (ItemManager.Instance.IsFreeGiftAlive())
        {
            NGUITools.SetActive(giftFree, true);

            if (!Config.HasNotGetFreeBag())
            {
                DisabelButton();
            }
        }
        else
        {
            NGUITools.SetActive(giftFree, false);
        }

        InitGiftList();
    }

    private void DisabelButton()
    {
        buttonGet.GetComponentInChildren<UILabel>().text = StringManager.Instance.stringMapper.already_get;
        buttonGet.GetComponent<UIButton>().defaultColor = buttonGet.GetComponent<UIButton>().disabledColor;
        buttonGet.GetComponent<UIButton>().isEnabled = false;
    }

    private void InitGiftList()
    {
        // A gift list takes precedence; the single gift bag is shown only when no list is live.
        if (ItemManager.Instance.IsGiftListAlive())
        {
            for (int i = 0; i < ItemManager.Instance.activity.listGiftBag.Count; ++i)
            {
                AddChild(ItemManager.Instance.activity.listGiftBag[i]);
            }
        }
        else if (ItemManager.Instance.IsGiftAlive())
        {
            AddChild(ItemManager.Instance.activity.giftBag);
        }

        table.Reposition();
    }

    private void AddChild(GiftBag giftBag)
    {
        GameObject item = Instantiate(Resources.Load("Prefabs/UI/UIActivityCell") as GameObject) as GameObject;
        item.transform.parent = table.transform;
        item.transform.localScale = Vector3.one;
        // Final placement is left to table.Reposition in InitGiftList, which runs after all cells
        // are added.
        item.transform.localPosition = new Vector3(0, 0, -500);
        UIActivityCellController controller = item.GetComponent<UIActivityCellController>();
        controller.SetData(giftBag);
    }

    public void OnGetClicked()
    {
        if (ItemManager.Instance.IsFreeGiftAlive())
        {
            GameAttribute.ShowAlertGift(ItemManager.Instance.activity.freeGiftBag.list, new EventDelegate(OnGetConfirm));
        }
    }

    private void OnGetConfirm()
    {
        // Re-checked on confirm so a second confirmation cannot save the free bag twice; the bag
        // is closed before its items are saved.
        if (Config.HasNotGetFreeBag())
        {
            Config.CloseFreeBag();
            ItemManager.SaveGift(ItemManager.Instance.activity.freeGiftBag.list);
            DisabelButton();
        }
    }
}
