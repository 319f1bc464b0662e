/*
 * Radio-style button: clicking one selects it and deselects every SelectionButton under the same
 * parent, and each one swaps its image and text colours.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectionButton : MonoBehaviour,IPointerClickHandler
{
    public Image btn;
    public Text txt;
    public Color OnSelectedBtnColor;
    public Color UnSelectBtnColor;
    public Color OnSelectedTxtColor;
    public Color UnSelectTxtColor;

    private SelectionButton[] group;
    public bool selected = false;
    // Start is called before the first frame update
    void Start()
    {
        // The group is cached once at Start and includes this button, so buttons added later are
        // not part of it.
        group = transform.parent.GetComponentsInChildren<SelectionButton>();
        // Applies the inspector value of selected so the first look matches it.
        SetState(selected);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        foreach (var item in group)
        {
            if (item != this)
            {
                item.SetState(false);
            }
            else
            {
                item.SetState(true);
            }
        }
    }

    public void SetState(bool state)
    {
        selected = state;
        if (selected)
        {
            btn.color = OnSelectedBtnColor;
            txt.color = OnSelectedTxtColor;
        }
        else
        {
            btn.color = UnSelectBtnColor;
            txt.color = UnSelectTxtColor;
        }
    }
}
