/*
 * Camera check row: a good connection shows the correct icon and a failed check shows the wrong
 * icon, each with the given message.
 */
using UnityEngine;

public class TACheckCamera :TACheckState 
{
    //检测到摄像头连接正确
    public override void changeToActive(string warningMessage)
    {
        this.warningMessage = warningMessage;
        this.curIcon = iconCorrect;
    }

    //检测出现错误,摄像头连接不正确
    public override void changeToDisactive(string warningMessage)
    {
        this.warningMessage = warningMessage;
        curIcon = iconWrong;
    }
}
