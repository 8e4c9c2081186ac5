/*
 * Shows the message panel held by GameController, with a bouncing scale-in and the given text. The
 * two Show overloads differ in what close does afterwards. A stored callback runs once, is
 * cleared, and takes precedence over the flag. Otherwise, a true flag from the first overload
 * sends the player back to the start screen.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MessagePanel : MonoBehaviour
{

    public static MessagePanel instance = null;
    private bool bRtn2Home = false;
    private System.Action CustomCallback;

    void Awake()
    {
        instance = this;
    }

    public void Show(string str, bool _bRtn2Home)
    {
        GameController.instance.MsgPanel.SetActive(true);
        GameController.instance.MsgPanel.transform.localScale = new Vector3(0, 0, 0);
        Tweener t = GameController.instance.MsgPanel.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        t.SetEase(Ease.OutBounce);
        t.SetLoops(1);
        GameController.instance.PointMsg.text = str;
        // The flag keeps this value until the next call of this overload.
        bRtn2Home = _bRtn2Home;
    }

    public void Show(string str, Action callback)
    {
        GameController.instance.MsgPanel.SetActive(true);
        GameController.instance.MsgPanel.transform.localScale = new Vector3(0, 0, 0);
        Tweener t = GameController.instance.MsgPanel.transform.DOScale(new Vector3(1, 1, 1), 0.5f);
        t.SetEase(Ease.OutBounce);
        t.SetLoops(1);
        GameController.instance.PointMsg.text = str;
        CustomCallback = callback;
    }

    public void close()
    {
        soundmgr.instance.PlaySoundBtnClick();
        GameController.instance.MsgPanel.SetActive(false);

        if (CustomCallback != null)
        {
            CustomCallback();
            CustomCallback = null;
        }
        else if (bRtn2Home)
        {
            GameController.instance.HideAllPanel();
        }
    }
}
