// Stand-in for NGUI's panels (UIPanel, UIDraggablePanel, SpringPanel, UICenterOnChild, UIGrid): a panel keeps its clip region and alpha; dragging and springing move its position.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;

    // Clip rectangle in the panel's own space: centre (x, y) and size (z, w).
    public Vector4 baseClipRegion;

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // Moves the panel by offset and shifts the clip region back by the same amount, so the visible
    // window stays where it was while the content moves.
    internal void MoveRelative(Vector3 offset)
    {
        transform.localPosition = transform.localPosition + offset;
        baseClipRegion.x -= offset.x;
        baseClipRegion.y -= offset.y;
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public float momentumAmount = 35f;
    public Vector3 currentMomentum = Vector3.zero;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    // Where the panel now stands (its local position).
    public Vector3 LastPos
    {
        get { return transform.localPosition; }
    }

    // Moves the panel so that it stands at pos.
    public void MoveAbsoluteUser(Vector3 pos)
    {
        panel.MoveRelative(pos - transform.localPosition);
    }

    // Stops the drag at once; the stand-in keeps no content bounds, so the panel stays where it is.
    public void RestrictWithinBoundsForce()
    {
        currentMomentum = Vector3.zero;
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public OnFinished onFinished;

    Vector3 mTarget;
    float mStrength;

    // Starts (or restarts) moving the panel on go towards pos; a higher strength arrives sooner.
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
            sp = go.AddComponent<SpringPanel>();
        sp.mTarget = pos;
        sp.mStrength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, mTarget, 1f - (float)Math.Exp(-mStrength * Time.unscaledDeltaTime));
        bool arrived = (after - mTarget).sqrMagnitude < 0.0001f;
        if (arrived)
            after = mTarget;

        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
            panel.MoveRelative(after - before);
        else
            transform.localPosition = after;

        if (arrived)
        {
            enabled = false;
            if (onFinished != null)
                onFinished();
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    // Springs the draggable panel above so that the child nearest the centre of its visible window
    // comes to that centre.
    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null)
            return;

        UIPanel panel = drag.panel;
        Transform panelTrans = panel.cachedTransform;
        Vector3 center = new Vector3(panel.baseClipRegion.x, panel.baseClipRegion.y, 0f);

        Vector3 offset = Vector3.zero;
        float minDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;

            Vector3 childPos = panelTrans.InverseTransformPoint(child.position);
            childPos.z = 0f;
            float dist = (childPos - center).sqrMagnitude;
            if (dist < minDist)
            {
                minDist = dist;
                offset = childPos - center;
            }
        }

        if (minDist == float.MaxValue)
            return;

        SpringPanel.Begin(drag.gameObject, panelTrans.localPosition - offset, 8f);
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Lays the active children out in one row, cellWidth apart, in their order.
    void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = new Vector3(cellWidth * x, 0f, child.localPosition.z);
            ++x;
        }
    }
}
