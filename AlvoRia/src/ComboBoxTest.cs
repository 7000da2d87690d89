/*
 * Wraps an IxraVia ComboBox that lists camera-info entries by name and draws it when asked. init
 * must run before drawComboBox or getSelectIndex, because init builds the labels and the control;
 * drawComboBox reapplies the public size rect on every call before showing the list.
 */
using UnityEngine;
using IxraVia;

public class ComboBoxTest : MonoBehaviour
{
    private GUIContent[] comboBoxList;
    ComboBox comboBoxControl;
    public GUIStyle buttonStyle;
    private GUIStyle listStyle = new GUIStyle();
    public Rect size = new Rect(50, 100, 100, 20);
    

    void Start()
    {
      
       
    }
    public void init(SFXCameraInfo2[] list)
    {
        comboBoxList = new GUIContent[list.Length];

        for (int i = 0; i < list.Length; i++)
        {
            comboBoxList[i] = new GUIContent(list[i].sName);
        }
        // Styles
        listStyle.normal.textColor = Color.white;
        listStyle.hover.background = new Texture2D(2, 2);
        listStyle.padding.bottom = 4;

        // The first label is the initial selection, so an empty list makes init throw at
        // comboBoxList[0].
        comboBoxControl = new ComboBox(new Rect(50, 100, 100, 20),
                                      comboBoxList[0],
                                      comboBoxList,
                                      buttonStyle,
                                      "box",
                                      listStyle);
    }
    public void drawComboBox()
    {
        if (comboBoxControl != null)
        {
            comboBoxControl.setPosAndSize(size);
            comboBoxControl.Show();
        }
    }
    void OnGUI()
    {
    }

    public int getSelectIndex()
    {
        return comboBoxControl.SelectedItemIndex;
    }


}
