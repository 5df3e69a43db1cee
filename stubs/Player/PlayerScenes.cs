// Stand-in of the Unity player's scenes: for each scene the game loads, the screen component on a UI root, the
// camera, and the widgets that the screen's code looks up by name (labels, sprites and buttons whose click calls
// the screen's handler), which a scene file would hold.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PlayerScenes
{
    // The build order: the game starts at Patch (0) and loads Title by its number (1).
    public static readonly string[] Names =
        { "Patch", "Title", "Main", "select_mission_re", "Loading", "GamePlay", "result", "lottery", "inven_item_re" };

    // Widgets: "label:NAME", "sprite:NAME", "slider:NAME", "input:NAME", "checkbox:NAME", "button:NAME>HANDLER" (a button
    // whose handler the scene wires; without >HANDLER the screen wires it itself), "object:NAME".
    static readonly Dictionary<string, string[]> Widgets = new Dictionary<string, string[]>
    {
        ["Patch"] = new[]
        {
            "object:kakao_logo", "sprite:company_logo", "object:title_base_set", "object:Title_Leap", "object:Loding_IMG",
            "object:title_GRB_all", "object:progress_bar_set", "sprite:progress_bar", "sprite:progress_bar_total",
            "label:txt_Version", "label:txt_state", "label:txt_loading", "button:Btt_login",
        },
        ["Title"] = new[]
        {
            "label:txt_Version", "label:txt_state", "object:title_GRB_all", "button:Btt_play>EH_btn_Login",
        },
        ["Main"] = new[]
        {
            "label:Lv_count", "label:exp_count", "slider:exp_Prog", "label:gold_count", "label:cash_count",
            "label:life_count", "label:honor_count", "label:time_count", "label:txt_player_ATT_num",
            "label:txt_player_DEF_num", "label:Label_date", "label:ChatTextListUILabel",
            "button:Btt_inventory", "button:Btt_gacha", "button:Btt_event", "button:Btt_rangking", "button:Btt_comment",
        },
    };

    public static void Build(string scene)
    {
        new GameObject("Main Camera").AddComponent<Camera>();

        var root = new GameObject("UI Root");
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        var anchor = new GameObject("Anchor");
        anchor.transform.parent = root.transform;
        anchor.AddComponent<UIPanel>();

        CUI screen = AddScreen(scene, root);
        if (screen != null)
        {
            screen.m_goUIRoot = root;
            if (Widgets.TryGetValue(scene, out string[] widgets))
            {
                foreach (string widget in widgets)
                    AddWidget(anchor.transform, widget, root);
            }
        }
        root.SetActive(true);
    }

    static CUI AddScreen(string scene, GameObject root)
    {
        switch (scene)
        {
            case "Patch": return root.AddComponent<CPatchUI>();
            case "Title": return root.AddComponent<CTitleUI>();
            case "Main": return root.AddComponent<CMainUI>();
            case "select_mission_re": return root.AddComponent<CSelectMissionUI>();
            case "Loading": return root.AddComponent<CLoadingUI>();
            case "GamePlay":
                root.AddComponent<CGamePlay>();
                return root.AddComponent<CGamePlayUI>();
            case "result": return root.AddComponent<CResultUI>();
            case "lottery": return root.AddComponent<CRewardUI>();
            case "inven_item_re": return root.AddComponent<CInvenPartUI>();
        }
        Debug.Log("the player has no scene named " + scene);
        return null;
    }

    static void AddWidget(Transform parent, string spec, GameObject screen)
    {
        int colon = spec.IndexOf(':');
        string kind = spec.Substring(0, colon);
        string name = spec.Substring(colon + 1);
        string handler = null;
        int arrow = name.IndexOf('>');
        if (arrow >= 0)
        {
            handler = name.Substring(arrow + 1);
            name = name.Substring(0, arrow);
        }

        var go = new GameObject(name);
        go.transform.parent = parent;
        switch (kind)
        {
            case "label": go.AddComponent<UILabel>(); break;
            case "sprite": go.AddComponent<UISprite>(); break;
            case "slider": go.AddComponent<UISlider>(); break;
            case "checkbox": go.AddComponent<UICheckbox>(); break;
            case "input":
                var label = new GameObject(name + "_label").AddComponent<UILabel>();
                label.transform.parent = go.transform;
                go.AddComponent<UIInput>().label = label;
                break;
            case "button":
                go.AddComponent<UISprite>();
                go.AddComponent<UIButton>();
                var message = go.AddComponent<UIButtonMessage>();
                message.target = screen;
                message.functionName = handler;
                break;
        }
    }
}
