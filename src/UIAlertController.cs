/*
 * Generic alert that removes itself, then runs the optional delegate for its confirm or close
 * button.
 */
using UnityEngine;

public class UIAlertController : MonoBehaviour
{
    public UILabel closeLabel;
    public UILabel contentLabel;
    public UIButton confirmBtn;
    public UILabel confirmLabel;
    public EventDelegate confirmEventDelegate;
    public EventDelegate closeEventDelegate;

    void Start()
    {
        // Each live alert lowers the shared AlertViewZ by one and raises it again on destroy.
        Config.AlertViewZ--;
    }

    void OnDestroy()
    {
        Config.AlertViewZ++;
    }

    public void OnConfirm()
    {
        DestroyImmediate(gameObject);
        if (null != confirmEventDelegate) confirmEventDelegate.Execute();
    }

    public void OnClick()
    {
        DestroyImmediate(gameObject);
        if (null != closeEventDelegate) closeEventDelegate.Execute();
    }
}
