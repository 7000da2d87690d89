/*
 * Internet check row that switches between the correct and wrong icons and keeps the message
 * passed with each change.
 */
using UnityEngine;

public class TACheckInternet : TACheckState
{
    public override void changeToActive(string warningMessage)
    {
        this.warningMessage = warningMessage;
        curIcon = iconCorrect;
    }

    public override void changeToDisactive(string warningMessage)
    {
        curIcon = iconWrong;
        this.warningMessage = warningMessage;

    }
}
