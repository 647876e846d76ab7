using UnityEngine;

public class UIPanels : MonoBehaviour
{

    RectTransform myRect;

    public Transform OnParent;
    public Transform OffParent;

    public bool CurrentEnable = false;

    Vector2 ScalingSize = Vector2.zero;

    public void DoActive(bool doFirstSibling)
    {
        CurrentEnable = true;
        //overlay mode 가 되면 screensize에 따라 최대한 가깝게 비율값이 맞아짐
        if (myRect == null)
        {
            myRect = GetComponent<RectTransform>();
        }

        transform.SetParent(OnParent);

        DoScaling();

        if (doFirstSibling)
        {
            transform.SetAsFirstSibling();
        }
        else
        {
            transform.SetAsLastSibling();
        }
        //make sure Canvas Setting is Overlay & Screen dimension 

        //Center of Overlay Screen
    }

    public void DoDeactive()
    {
        CurrentEnable = false;
        transform.SetParent(OffParent);
    }

    void DoScaling()
    {
        myRect.anchoredPosition = ScalingSize;
        myRect.sizeDelta = ScalingSize;
    }
}
