// Stand-in for EZGUI's controls and panels (renamed with "EZ" where NGUI has the same name): the game only tells them apart by type; EZUIButton keeps its caption.
using UnityEngine;

public class EZUIButton : SpriteRoot
{
    public string Text = string.Empty;
}

public class EZUIButton3D : MonoBehaviour
{
}

public class UIActionBtn : MonoBehaviour
{
}

public class UIBtnChangePanel : MonoBehaviour
{
}

public class UIBtnWWW : MonoBehaviour
{
}

public class UIListButton : MonoBehaviour
{
}

public class UIListItem : MonoBehaviour
{
}

public class UIListItemContainer : MonoBehaviour
{
}

public class EZUIPanelTab : MonoBehaviour
{
}

public class UIProgressBar : MonoBehaviour
{
}

public class UIRadioBtn : MonoBehaviour
{
}

public class UIRadioBtn3D : MonoBehaviour
{
}

public class UIScrollList : MonoBehaviour
{
}

public class EZUISlider : MonoBehaviour
{
}

public class UIStateToggleBtn : MonoBehaviour
{
}

public class UIStateToggleBtn3D : MonoBehaviour
{
}

public class UITextField : MonoBehaviour
{
}

public class UIVirtualScreen : MonoBehaviour
{
}

public class UIBistateInteractivePanel : MonoBehaviour
{
}

public class UIInteractivePanel : MonoBehaviour
{
}

public class EZUIPanel : MonoBehaviour
{
}
