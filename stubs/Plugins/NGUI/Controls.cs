// Stand-in for NGUI's controls: UIButtonColor/UIButton (a state; a click runs the button's onClick
// callbacks unless it is disabled), UIInput (takes the host's typed text while it is the selected
// object), UIProgressBar/UISlider (a 0..1 value whose change runs onChange with current set; a
// press or drag on the slider's collider sets the value from the pointer) and UIPopupList (a list of
// items and the chosen one; choosing runs onChange with current set; no list is drawn) and
// UIButtonMessage (a click sends its function name to the target, else to its own object).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public State state { get; private set; }

    /// <summary>Puts the button in the state (colours are not drawn here, so immediate changes nothing).</summary>
    public virtual void SetState(State state, bool immediate)
    {
        this.state = state;
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>What a click runs, as bound in the prefab.</summary>
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (state != State.Disabled) EventDelegate.Execute(onClick);
    }
}

public class UIInput : MonoBehaviour
{
    string mValue = "";

    /// <summary>Shows the text, if set.</summary>
    public UILabel label;

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            if (label != null) label.text = mValue;
        }
    }

    bool selected { get { return UICamera.selectedObject == gameObject; } }

    /// <summary>Typed characters (IMGUI key events) go into the selected input; backspace deletes, a line break submits.</summary>
    void OnGUI()
    {
        Event e = Event.current;
        if (e == null || e.type != EventType.KeyDown || !selected) return;
        char c = e.character;
        if (c == '\b')
        {
            if (mValue.Length > 0) value = mValue.Substring(0, mValue.Length - 1);
        }
        else if (c == '\n' || c == '\r') UICamera.Notify(gameObject, "OnSubmit", null);
        else if (!char.IsControl(c)) value = mValue + c;
    }
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    /// <summary>0 to 1; a change runs onChange (with current set) while the bar is live.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            if (current != null || !isActiveAndEnabled) return;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }
}

public class UISlider : UIProgressBar
{
    void OnPress(bool pressed)
    {
        if (pressed) SetFromPointer();
    }

    void OnDrag(Vector2 delta)
    {
        SetFromPointer();
    }

    /// <summary>The value from where the pointer's ray crosses the slider's plane, along the width of its collider (else its widget).</summary>
    void SetFromPointer()
    {
        Camera cam = UICamera.currentCamera;
        if (cam == null) return;
        Ray ray = cam.ScreenPointToRay(UICamera.lastTouchPosition);
        Vector3 n = transform.forward;
        float dn = Vector3.Dot(ray.direction, n);
        if (Mathf.Abs(dn) < 1e-6f) return;
        Vector3 hit = ray.GetPoint(Vector3.Dot(transform.position - ray.origin, n) / dn);
        Vector3 local = transform.InverseTransformPoint(hit);
        float center = 0, size = 0;
        BoxCollider box = GetComponent<BoxCollider>();
        UIWidget widget = GetComponent<UIWidget>();
        if (box != null)
        {
            center = box.center.x;
            size = box.size.x;
        }
        else if (widget != null) size = widget.width;
        if (size <= 0) return;
        value = (local.x - center) / size + 0.5f;
    }
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();

    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelected;

    /// <summary>The chosen item; choosing another runs onChange with current set.</summary>
    public string value
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            if (value == null) return;
            UIPopupList old = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = old;
            }
        }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        (target != null ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
    }
}
