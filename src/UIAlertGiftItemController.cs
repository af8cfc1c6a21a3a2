/*
 * Shows one gift in the gift popup: its count, plus a title and sprite chosen by the gift's item
 * type.
 */
using UnityEngine;

public class UIAlertGiftItemController : MonoBehaviour
{
    public UILabel labelTitle;
    public UILabel labelCount;
    public UISprite sprite;

    private Gift _gift = null;

    /// <summary>
    /// Drawing waits for Start, so SetData must come first; a null gift leaves the prefab as it is.
    /// </summary>
    void Start()
    {
        if (null != _gift)
        {
            DisplayData();
        }
    }

    public void SetData(Gift gift)
    {
        _gift = gift;
    }

    private void DisplayData()
    {
        int count = _gift.Count();
        labelCount.text = count.ToString();

        int id = _gift.id;
        string title = string.Empty;
        string spriteName = string.Empty;
        ItemType type = ItemManager.Instance.GetGiftType(_gift);
        if (type == ItemType.RMB)
        {
            title = StringManager.Instance.stringMapper.money;
            spriteName = "zjm_yijihuobi";
        }
        else if (type == ItemType.E_COIN)
        {
            title = StringManager.Instance.stringMapper.ecoin;
            spriteName = "zjm_erjihuobi";
        }
        else if (type == ItemType.MALE || type == ItemType.FEMALE || type == ItemType.CHARACTER)
        {
            // Character items use their item name and a sprite named from the id, e.g. id 12 gives
            // Skin_12; start-game items use the daoju_ prefix instead.
            title = ((ItemNormal)ItemManager.Instance.GetItemById(id)).name;
            spriteName = "Skin_" + id;
        }
        else if (type == ItemType.START_GAME)
        {
            title = ((ItemNormal)ItemManager.Instance.GetItemById(id)).name;
            spriteName = "daoju_" + id;
        }

        // Types matched by none of the branches leave both title and sprite name empty.
        labelTitle.text = title;
        sprite.spriteName = spriteName;
        // Resizes the sprite to its native pixel size after the sprite name changes.
        sprite.MakePixelPerfect();
    }
}
