// Stand-in for NGUI's controls (UIButton, UIButtonMessage, UICheckbox, UISlider, UIInput, UITextList, UIPopupList) and the UIJoystick add-on: they keep their state and answer the engine's OnClick/OnPress messages as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color grayColor = new Color(0.5f, 0.5f, 0.5f, 1f);

    // False while the game has switched the button off; its messages then do nothing.
    public bool enabled_user = true;

    bool mIsPressed;
    bool mHasNormalColor;
    Color mNormalColor;

    public bool isPressed
    {
        get { return mIsPressed; }
    }

    void OnPress(bool pressed)
    {
        if (enabled && enabled_user)
            mIsPressed = pressed;
    }

    // Shows the widget under the button in its normal colour, or greyed when shouldBeEnabled is
    // false. There is no colour animation here, so the change is always immediate.
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        UIWidget widget = GetComponentInChildren<UIWidget>();
        if (widget == null)
            return;

        if (!mHasNormalColor)
        {
            mNormalColor = widget.color;
            mHasNormalColor = true;
        }
        widget.color = shouldBeEnabled ? mNormalColor : grayColor;
    }

    // True when a UIButton on go has been switched off by the game.
    internal static bool IsSwitchedOff(GameObject go)
    {
        UIButton[] buttons = go.GetComponents<UIButton>();
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (!buttons[i].enabled_user)
                return true;
        }
        return false;
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
        OnLongPress,
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick()
    {
        if (trigger == Trigger.OnClick)
            Send();
    }

    void OnPress(bool isPressed)
    {
        if (trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease))
            Send();
    }

    void OnLongPress()
    {
        if (trigger == Trigger.OnLongPress)
            Send();
    }

    // Calls functionName on the target (this object when there is none), passing this object.
    void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName) || UIButton.IsSwitchedOff(gameObject))
            return;

        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICheckbox : MonoBehaviour
{
    public UISprite checkSprite;

    // How long the check mark would fade; it is shown or hidden at once here.
    public float checkSpriteTweenTime;

    bool mChecked;

    // Setting it shows (alpha 1) or hides (alpha 0) the check sprite.
    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            mChecked = value;
            if (checkSprite != null)
            {
                Color c = checkSprite.color;
                c.a = value ? 1f : 0f;
                checkSprite.color = c;
            }
        }
    }

    void OnClick()
    {
        if (enabled && !UIButton.IsSwitchedOff(gameObject))
            isChecked = !isChecked;
    }
}

public class UISlider : MonoBehaviour
{
    // 0 to 1.
    public float value = 1f;
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string defaultText;
}

// A list of text lines shown by its label (a chat list): each line added goes below the label's text, the oldest
// going once there are more than maxEntries.
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int maxEntries = 50;

    public void Add(string text)
    {
        List<string> lines = new List<string>();
        if (!string.IsNullOrEmpty(textLabel.text))
            lines.AddRange(textLabel.text.Split('\n'));
        lines.Add(text);
        if (lines.Count > maxEntries)
            lines.RemoveRange(0, lines.Count - maxEntries);
        textLabel.text = string.Join("\n", lines);
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public string value;

    // A touch that opens the list and one on an item: that item becomes the value. False when the list
    // holds no such item (the value stays).
    public bool Pick(string item)
    {
        if (!enabled || !items.Contains(item))
            return false;
        value = item;
        return true;
    }
}

// On-screen joystick: there is no touch device here, so it stays centred and untapped.
public class UIJoystick : MonoBehaviour
{
    public Vector2 position;
    public int tapCount;
}
