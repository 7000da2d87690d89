/*
 * License check row that sets its icon to correct or wrong and keeps the message given with each
 * change for drawing.
 */
using UnityEngine;

public class TACheckLisence : TACheckState
{
    //检测到许可
    public override void changeToActive(string warningMessage)
    {
        this.warningMessage = warningMessage;
        curIcon = iconCorrect;
    }

    //检测到请求出错或者不被许可
    public override void changeToDisactive(string warningMessage)
    {
        this.warningMessage = warningMessage;
        curIcon = iconWrong;
    }
}
