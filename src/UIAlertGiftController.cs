/*
 * Popup that lists received gifts in a grid, with confirm and close buttons; like the plain alert
 * it lowers AlertViewZ while alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAlertGiftController : MonoBehaviour
{
    public UIButton confirmBtn;
    public UILabel confirmLabel;
    public EventDelegate confirmEventDelegate;
    public UIGrid grid;
    
    private List<Gift> _list;

    void Start()
    {
        Config.AlertViewZ--;

        // SetData must be called before Start runs, since items are built only here; with no list
        // the grid stays empty.
        if (null != _list)
        {
            for (int i = 0, length = _list.Count; i < length; ++i)
            {
                // Gifts whose type resolves to NULL get no entry.
                if (ItemType.NULL == ItemManager.Instance.GetGiftType(_list[i]))
                {
                    continue;
                }

                GameObject item = Instantiate(Resources.Load("Prefabs/UI/AlertGiftItem") as GameObject) as GameObject;
                item.transform.parent = grid.transform;
                item.transform.localPosition = new Vector3(0, 0, 0);
                item.transform.localScale = new Vector3(1, 1, 1);
                UIAlertGiftItemController controller = item.GetComponent<UIAlertGiftItemController>();
                controller.SetData(_list[i]);
            }
            grid.Reposition();
        }
    }

    void OnDestroy()
    {
        Config.AlertViewZ++;
    }

    public void SetData(List<Gift> list)
    {
        _list = list;
    }

    public void OnConfirm()
    {
        DestroyImmediate(gameObject);
        if (null != confirmEventDelegate) confirmEventDelegate.Execute();
    }

    /// <summary>
    /// Closing skips confirmEventDelegate, so callbacks such as the free bag confirm run only
    /// through OnConfirm.
    /// </summary>
    public void OnClick()
    {
        DestroyImmediate(gameObject);
    }
}
