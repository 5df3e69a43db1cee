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

    // Widgets: "label:NAME", "fadelabel:NAME" (a label with its alpha tween), "sprite:NAME", "texture:NAME",
    // "slider:NAME", "input:NAME", "textlist:NAME" (a label that shows a list of lines), "checkbox:NAME", "button:NAME>HANDLER" (a button whose handler the scene wires; without >HANDLER the screen wires it itself),
    // "object:NAME", "popuplist:NAME", "scroll:NAME" (a draggable panel), "grid:NAME", "mesh:NAME" (a skinned mesh with its material),
    // "monster:NAME" (a monster model's animation script), "woman:NAME" and "man:NAME" (a player model's animation script),
    // "body:NAME" and "weapon:NAME" (a model's collider parts: its body standing on the ground, the reach in front of it),
    // "missile:NAME" (a missile's collider), "animation:NAME" (an object with its animation), "panel:NAME" (a clipping
    // panel), "center:NAME" (a grid's centring on its nearest child), "tween:NAME>HANDLER" (a sprite that the screen
    // reveals, hidden until then, with the scale tween that pops it in and calls HANDLER on the screen when done),
    // "scale:NAME" (a scale tween on a widget shown from the start, whose time a screen may keep a popup up for). NAME
    // may be PARENT/NAME to place the widget below one listed before it; a NAME listed before gets the further
    // component; an empty NAME is the prefab itself. A leading "-" holds the widget hidden until the code shows it.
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
            "label:txt_Version", "label:txt_state", "object:title_GRB_all", "-button:Btt_play>EH_btn_Login",
        },
        ["Main"] = new[]
        {
            "label:Lv_count", "label:exp_count", "slider:exp_Prog", "label:gold_count", "label:cash_count",
            "label:life_count", "label:honor_count", "label:time_count", "label:txt_player_ATT_num",
            "label:txt_player_DEF_num", "label:Label_date",
            "button:Btt_inventory", "button:Btt_gacha", "button:Btt_event", "button:Btt_rangking", "button:Btt_comment",
            "button:Btt_select_mission>EH_btn_GoSelectMission", "label:txt_player_name", "sprite:img_player_profile",
            "button:Btt_option>EH_btn_GoOption",
            // The mail box (the mail count and the new-mail mark) and the quests (the claimable-quest mark).
            "button:Btt_mail>EH_btn_SelectTab_Item", "label:Btt_mail/txt_num_event", "object:Btt_mail/new_mail",
            "button:Btt_quest>EH_btn_Quest", "object:Btt_quest/new_quest",
        },
        ["inven_item_re"] = new[]
        {
            "label:Lv_count", "label:exp_count", "slider:exp_Prog", "label:txt_player_name", "sprite:img_player_profile",
            "button:Btt_select_mission", "button:Btt_comment", "button:Btt_quest", "button:Btt_arrow_Left>EH_btn_Arrowleft",
            "button:Btt_arrow_Right>EH_btn_Arrowright",
            "object:new_item_bow", "object:new_item_armor", "object:new_item_amulet", "object:new_item_ring",
            "object:new_item_ear", "object:new_item_armor_cos", "object:new_item_bow_cos", "object:new_item_dragon",
            "sprite:seleted_tab_bow", "sprite:seleted_tab_armor", "sprite:seleted_tab_amulet", "sprite:seleted_tab_ring",
            "sprite:seleted_tab_ear", "sprite:seleted_tab_armor_cos", "sprite:seleted_tab_bow_cos", "sprite:seleted_tab_dragon",
            "scroll:select_inven_Panel", "grid:select_inven_Panel/select_inven_grid", "object:scroll_bar_set",
            "object:slot_count", "label:txt_slot_count", "label:txt_sort_num", "label:txt_change_num",
            "object:equip_item", "sprite:image_item_equip", "sprite:image_grade_equip", "sprite:image_rune_equip",
            "sprite:rune_circle_equip", "label:txt_equip_equip", "label:txt_item_name_equip", "label:txt_item_g_equip",
            "label:txt_item_g_num_equip", "label:txt_item_lv_equip", "label:txt_item_Rarity_equip", "label:txt_item_stat_equip",
            "label:txt_item_option_equip", "button:Btt_equip", "button:Btt_inven_buy", "object:Btt_inven_rarity_Set",
            "button:Btt_inven_rarity_Set/Btt_inven_rarity>EH_btn_Rarity", "label:txt_rarityup_num", "sprite:Background_rarity",
            "label:txt_character_info_attack", "label:txt_character_info_attack_value", "label:txt_character_info_defence",
            "label:txt_character_info_defence_value", "label:txt_skill_info_fire", "label:txt_skill_info_fire_value",
            "label:txt_skill_info_holy", "label:txt_skill_info_holy_value", "label:txt_skill_info_light",
            "label:txt_skill_info_light_value", "center:select_inven_Panel/select_inven_grid", "label:gold_count",
            "label:cash_count", "button:Btt_inven_main_bow>EH_btn_GoInvenMenuBow",
            "button:Btt_inven_main_armor>EH_btn_GoInvenMenuArmor", "button:Btt_inven_main_amulet>EH_btn_GoInvenMenuNecklace",
            "button:Btt_inven_main_ring>EH_btn_GoInvenMenuRing", "button:Btt_inven_main_ear>EH_btn_GoInvenMenuEarring",
            "button:Btt_inven_main_armor_cos>EH_btn_GoInvenMenuArmorCos",
            "button:Btt_inven_main_bow_cos>EH_btn_GoInvenMenuBowCos", "button:Btt_inven_main_dragon>EH_btn_GoInvenMenuPet",
            "button:Btt_inven_main_next>EH_btn_GoInvenMenuNext", "button:Btt_inven_upgrade>EH_btn_Upgrade",
            "button:Btt_sort>EH_btn_Align", "button:Btt_inven_info>EH_btn_Info", "object:scene_mask",
        },
        // The lottery board: the top bar's currencies with their shop buttons, the three reels of cards, the pick,
        // reset and back buttons, the roulette's lights (selection), arrows and boom panels with their icons.
        ["lottery"] = new[]
        {
            "label:gold_count", "label:cash_count", "label:life_count", "button:Btt_gold_set>EH_btn_GoShopGold",
            "button:Btt_cash_set>EH_btn_GoShopCash", "button:Btt_life_set>EH_btn_GoShopLife", "label:txt_tag",
            "object:Pick_count", "label:pick_count_00", "label:pick_count_num_00", "object:Pick_stage", "button:Btt_pick",
            "label:Btt_pick/Label_pick_00", "label:price_pick_00", "sprite:price_pick_img_00",
            "button:Btt_reset_now_00>EH_btn_Reset_RewardCard", "label:Btt_reset_now_00/price_reset_00",
            "button:Btt_GoBack>EH_btn_GoBack", "button:Btt_close", "button:Btt_buy_now_00", "button:Btt_buy_now_02",
            "button:Btt_buy_now_03", "label:txt_reward_count", "object:itempack00", "panel:itempack01",
            "grid:itempack01/itempack1_grid", "panel:itempack02", "grid:itempack02/itempack2_grid", "panel:itempack03",
            "grid:itempack03/itempack3_grid", "object:itempack_back00", "object:pick_slot_set_00",
            "object:reward_lottery_set", "object:lottery_point_01", "object:lottery_point_02", "object:lottery_point_03",
            "object:lottery_point_04", "object:lottery_point_05", "object:lottery_point_consume_01",
            "object:lottery_point_consume_02", "object:lottery_point_consume_03", "object:lottery_point_consume_04",
            "object:lottery_point_consume_05", "sprite:arrow_select_T_21", "sprite:Boom_select_2",
            "sprite:arrow_select_TR_31", "sprite:Boom_select_3", "sprite:arrow_select_BR_32", "sprite:Boom_select_4",
            "sprite:arrow_select_B_22", "sprite:Boom_select_5", "sprite:arrow_select_BL_12", "sprite:Boom_select_6",
            "sprite:arrow_select_TL_11", "sprite:Boom_select_1", "sprite:arrow_TL_11", "sprite:arrow_T_21",
            "sprite:arrow_TR_31", "sprite:arrow_BL_12", "sprite:arrow_B_22", "sprite:arrow_BR_32", "sprite:bow_img",
            "sprite:ring_img", "sprite:earing_img", "sprite:amulet_img", "sprite:pet_img", "sprite:gold_img",
            "sprite:armor_img", "sprite:arrow_img", "sprite:odin_img", "sprite:bow_bg_img", "sprite:ring_bg_img",
            "sprite:earing_bg_img", "sprite:amulet_bg_img", "sprite:pet_bg_img", "sprite:gold_bg_img",
            "sprite:armor_bg_img", "sprite:arrow_bg_img", "sprite:odin_bg_img", "object:Boom_panel_TL",
            "label:Boom_panel_TL/Label_Boom_TL", "object:Boom_panel_TR", "label:Boom_panel_TR/Label_Boom_TR",
            "object:Boom_panel_R", "label:Boom_panel_R/Label_Boom_R", "object:Boom_panel_BR",
            "label:Boom_panel_BR/Label_Boom_BR", "object:Boom_panel_BL", "label:Boom_panel_BL/Label_Boom_BL",
            "object:Boom_panel_L", "label:Boom_panel_L/Label_Boom_L", "label:result_count_1", "label:result_count_2",
            "label:result_count_3", "label:result_count_4", "label:result_count_5", "label:result_count_6",
            "sprite:arrow_img_1", "sprite:arrow_img_2", "sprite:arrow_img_3", "sprite:arrow_img_4", "sprite:arrow_img_5",
            "sprite:arrow_img_6", "sprite:odin_img_1", "sprite:odin_img_2", "sprite:odin_img_3", "sprite:odin_img_4",
            "sprite:odin_img_5", "sprite:odin_img_6", "sprite:gold_img_1", "sprite:gold_img_2", "sprite:gold_img_3",
            "sprite:gold_img_4", "sprite:gold_img_5", "sprite:gold_img_6",
        },
        ["select_mission_re"] = new[]
        {
            "label:Lv_count", "label:exp_count", "slider:exp_Prog", "label:txt_player_name", "sprite:img_player_profile",
            "object:upgrade_info_+", "object:new_item", "label:txt_chapter_name", "label:txt_chapter_num",
            "label:txt_mission_rest", "slider:mission_Prog", "sprite:mission_image_back", "sprite:mission_image_back2",
            "sprite:mission_image_back3", "scroll:select_chapter_Panel", "sprite:select_chapter_Panel/chapter_boss_img00",
            "sprite:select_chapter_Panel/chapter_boss_img2", "sprite:select_chapter_Panel/chapter_boss_img3",
            "sprite:select_chapter_Panel/chapter_boss_mask00", "sprite:select_chapter_Panel/chapter_boss_mask2",
            "sprite:select_chapter_Panel/chapter_boss_mask3", "button:Btt_chapter_back>EH_btn_ChapterBack",
            "button:Btt_chapter_front>EH_btn_ChapterFront", "button:Btt_stage02", "button:Btt_stage03",
            "scroll:select_mission_Panel", "grid:select_mission_Panel/select_mission_grid", "sprite:mission_Backarrow",
            "sprite:mission_Frontarrow", "object:Btt_PvP_set", "button:Btt_PvP_set/Btt_PvP>EH_btn_GoPVPReady",
            "object:Btt_Survival_set", "button:Btt_Survival_set/Btt_Survival>EH_btn_GoSurvivalReady",
        },
        // The result: the stage's points, counts and rewards in rows, the level and experience bars, the rank before
        // and the rank now, the reward points (lottery_point_01..05 and those already drawn), the help text, and a PVP
        // match's rows (victory, dodges, base, rate, losses, wins) and its win, lose or draw mark, hidden until a PVP result
        // shows them. The scene wires the tweens of the rank and of the gold reward to the screen's next steps.
        ["result"] = new[]
        {
            "label:number_total_point", "object:rank_point_set", "label:rank_point_set/number_rank_point",
            "object:rank_bonus_set", "label:rank_bonus_set/number_rank_bonus", "object:kill_set", "label:kill_set/number_kill",
            "object:lost_set", "label:lost_set/number_lost", "object:hp_set", "label:hp_set/number_hp", "object:step_clear_set",
            "label:step_clear_set/number_step_clear", "object:mission_bonus_set", "label:mission_bonus_set/number_mission_bonus",
            "object:event_gold_set", "label:event_gold_set/number_event_gold", "object:event_exp_set",
            "label:event_exp_set/number_event_exp", "object:reward_lottery_set", "label:reward_lottery_set/number_reward_lottery",
            "label:number_reward_gold", "label:number_reward_exp", "tween:reward_gold>FinishGoldAni",
            "label:reward_gold/reward_gold_num", "label:txt_Lv", "label:txt_Lv_up", "label:txt_exp_num",
            "sprite:uisprite_exp_bar", "sprite:uisprite_next_exp_bar", "object:prev_rank_set", "sprite:prev_rank_set/prev_rank",
            "tween:result_rank>FinishRankAni", "tween:lottery_point_01", "tween:lottery_point_02", "tween:lottery_point_03",
            "tween:lottery_point_04", "tween:lottery_point_05", "tween:lottery_point_consume_01",
            "tween:lottery_point_consume_02", "tween:lottery_point_consume_03", "tween:lottery_point_consume_04",
            "tween:lottery_point_consume_05", "label:txt_help", "-object:pvp_victory_set",
            "label:pvp_victory_set/number_pvp_victory", "-object:pvp_avoid_set", "label:pvp_avoid_set/number_pvp_avoid",
            "-object:pvp_base_set", "label:pvp_base_set/number_pvp_base", "-object:pvp_rate_set",
            "label:pvp_rate_set/number_pvp_rate", "-object:pvp_lose_set", "label:pvp_lose_set/number_pvp_lose",
            "-object:pvp_win_set", "label:pvp_win_set/number_pvp_win", "-sprite:result_pvp_win", "-sprite:result_pvp_lose",
            "-sprite:result_pvp_draw",
        },
    };

    // An item's detail popup (from the inventory's detail button, or a long press on a slot).
    static readonly string[] ItemDetail =
    {
        "sprite:prev_item_icon", "sprite:prev_item_aura", "sprite:prev_item_color", "sprite:popup_item_grade",
        "label:popup_item_parts", "label:popup_item_name", "label:popup_item_stat", "label:popup_item_add",
        "label:popup_item_option", "label:popup_item_etc", "object:exp_bar", "label:popup_item_Lv",
        "label:popup_txt_item_gold_num", "button:Btt_close_detail",
    };

    // Prefabs that have no file, by resources path: the widgets each holds, in the same form as the scenes' widgets.
    static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
    {
        // One slot of the inventory's carousel; the screen names its widgets by the slot's key.
        ["Prefabs/UI/inven_armor"] = new[]
        {
            "sprite:Background", "sprite:Background-in", "sprite:Background-sel", "object:Panel_disable", "label:txt_disable",
            "sprite:image_item", "sprite:image_grade", "sprite:image_rune", "sprite:rune_circle", "sprite:image_cash",
            "sprite:cost_image", "sprite:cost_back", "sprite:img_chapter_bg", "sprite:select_box", "sprite:slot_check",
            "object:item_aura", "object:item_rare", "object:panel_cash", "object:panel_cash_count", "label:effect_new",
            "label:txt_buy", "label:txt_cost", "label:txt_equip", "label:txt_item_title", "label:txt_item_Rarity",
            "label:txt_item_g", "label:txt_item_g_num", "label:txt_item_lv", "label:txt_item_name_set", "label:txt_item_stat",
            "label:txt_item_option", "button:Btt_inven", "sprite:cost_image_count", "label:txt_cost_count",
            "label:txt_item_name",
        },
        // One stage of the mission list, with the reward points of a cleared stage; the screen names its widgets by the
        // map's key.
        ["Prefabs/UI/mission_mission_element"] = new[]
        {
            "button:Btt_go_mission", "sprite:mission_image_back", "object:mission_image_cutting", "label:mission_name",
            "label:txt_mission_num", "label:txt_coment", "label:txt_mission_result", "label:txt_clear_count",
            "label:arrow_count", "sprite:image_star", "sprite:rank_class01", "object:lock", "sprite:Checklock01",
            "sprite:Checkmark01", "sprite:graphic_Checkbox01", "sprite:image_Nextarrow", "sprite:image_friends",
            "sprite:image_player", "object:mission_bar_set", "sprite:uisprite_mission_bar", "object:reward_lottery_set",
            "sprite:select_tab", "sprite:reward_lottery_set/lottery_point_01",
            "sprite:reward_lottery_set/lottery_point_01/lottery_point_consume_01", "sprite:reward_lottery_set/lottery_point_02",
            "sprite:reward_lottery_set/lottery_point_02/lottery_point_consume_02", "sprite:reward_lottery_set/lottery_point_03",
            "sprite:reward_lottery_set/lottery_point_03/lottery_point_consume_03", "sprite:reward_lottery_set/lottery_point_04",
            "sprite:reward_lottery_set/lottery_point_04/lottery_point_consume_04", "sprite:reward_lottery_set/lottery_point_05",
            "sprite:reward_lottery_set/lottery_point_05/lottery_point_consume_05",
        },
        // The player's models (woman, man): the body mesh that the model's parts are merged into, the animation script and
        // the body that monsters hit.
        ["Prefabs/Player/cr_woman"] = new[] { "mesh:body", "woman:", "body:collider_body" },
        ["Prefabs/Player/cr"] = new[] { "mesh:body", "man:", "body:collider_body" },
        // The armors and the armor costume that dress the inventory's preview model: each brings the body mesh that
        // replaces the model's own.
        ["Prefabs/Wear/armor_001"] = new[] { "mesh:body" },
        ["Prefabs/Wear/armor_002"] = new[] { "mesh:body" },
        ["Prefabs/Wear/armor_003"] = new[] { "mesh:body" },
        ["Prefabs/Wear/costume_armor_001"] = new[] { "mesh:body" },
        // The monsters' models: the animation script on the model itself, the body that arrows hit and the weapon's reach.
        ["Prefabs/Monster/mon_001"] = new[] { "monster:", "body:collider_body", "weapon:collider_weapon" },
        ["Prefabs/Monster/mon_002"] = new[] { "monster:", "body:collider_body", "weapon:collider_weapon" },
        ["Prefabs/Monster/mon_boss_001"] = new[] { "monster:", "body:collider_body", "weapon:collider_weapon" },
        // The pet a PVP player rides: the bone the rider sits on.
        ["Prefabs/Pet/Dragon_A_Blue"] = new[] { "object:Dummy001" },
        // The missiles of the player and the monsters: the collider that meets what they hit.
        ["Prefabs/Missile/arrow_001"] = new[] { "missile:" },
        ["Prefabs/Missile/arrow_skill_001"] = new[] { "missile:" },
        ["Prefabs/Missile/arrow_skill_002"] = new[] { "missile:" },
        ["Prefabs/Missile/mon_arrow_001"] = new[] { "missile:" },
        ["Prefabs/Missile/mon_stone_001"] = new[] { "missile:" },
        // The stage's ready popup: its info, the consumables' list, the start button, which the screen wires, and the
        // reward lottery button of a cleared stage with its reward points.
        ["Prefabs/UI/mission_popup_ready"] = new[]
        {
            "button:Btt_play_ready", "button:Btt_Close", "button:Btt_select_normal", "button:Btt_select_hard",
            "object:lock_easy_back", "object:lock_easy", "object:Btt_select_normal_selected",
            "object:Btt_select_easy_selected", "object:Btt_select_hard_selected", "label:txt_mission_name",
            "label:txt_mission_explain", "sprite:image_mon_01", "sprite:image_mon_02", "sprite:image_mon_03",
            "sprite:image_mon_04", "sprite:image_mon_05", "sprite:rank_class", "label:txt_mission_maxgold_value",
            "label:txt_mission_Difficulty", "label:txt_Equipment_require_level", "sprite:img_Equipment_require_rarity",
            "label:txt_Equipment_require_rarity", "button:Btt_lotorry", "button:Btt_inven", "object:consume_cost_set",
            "label:consume_set_txt_consume_gold_num", "label:consume_set_txt_consume_cash_num",
            "grid:consume_set_list_grid", "sprite:Btt_lotorry/lottery_point_01",
            "sprite:Btt_lotorry/lottery_point_01/lottery_point_consume_01", "sprite:Btt_lotorry/lottery_point_02",
            "sprite:Btt_lotorry/lottery_point_02/lottery_point_consume_02", "sprite:Btt_lotorry/lottery_point_03",
            "sprite:Btt_lotorry/lottery_point_03/lottery_point_consume_03", "sprite:Btt_lotorry/lottery_point_04",
            "sprite:Btt_lotorry/lottery_point_04/lottery_point_consume_04", "sprite:Btt_lotorry/lottery_point_05",
            "sprite:Btt_lotorry/lottery_point_05/lottery_point_consume_05",
        },
        // One consumable of the ready popup's list; the screen names its widgets by the item's key.
        ["Prefabs/UI/consume_item_element"] = new[]
        {
            "sprite:consume_set_image_gold", "label:consume_set_txt_consume_cost", "label:consume_set_txt_consume_name",
            "sprite:consume_set_image_item", "label:consume_set_txt_consume_coment", "checkbox:consume_set_item_Checkbox",
        },
        // The loading panel, which the loading screen and the play screen show while the stage loads.
        ["Prefabs/UI/Loading_Panel"] = new[]
        {
            "texture:Loading_set_bg", "slider:Loading_set_Progress_Bar", "label:Loading_set_txt_loading",
            "label:Loading_set_txt_hint",
        },
        // The play screen's top set: the step's mission text (which fades in), the map script's objectives and fail
        // conditions, the rank bar, the kill and lost counts, the player's HP (text, bar and the back bar that follows
        // it down), the chat and option buttons, and the step banner (a PVP match's round) with its animation.
        ["Prefabs/UI/play_base_set"] = new[]
        {
            "button:Btt_chat", "button:Btt_option", "fadelabel:txt_step_mission", "object:label_objective",
            "object:label_fail_condition", "object:mission_index_ani_0", "label:mission_name_0", "label:mission_value_0",
            "object:mission_index_ani_1", "label:mission_name_1", "label:mission_value_1", "object:mission_index_ani_2",
            "label:mission_name_2", "label:mission_value_2", "object:mission_index_ani_3", "label:mission_name_3",
            "label:mission_value_3", "object:mission_index_ani_4", "label:mission_name_4", "label:mission_value_4",
            "object:mission_index_ani_5", "label:mission_name_5", "label:mission_value_5", "sprite:img_rank",
            "object:img_rank_ani", "sprite:rank_bar_fill", "sprite:rank_bar_fill_back", "label:txt_rank",
            "label:score_num", "object:score_num_ani", "label:lost_num", "object:lost_num_ani", "sprite:aim_point",
            "sprite:aim_round", "animation:step_set", "label:step_set/step_txt", "label:uilabel_hp", "sprite:hp_bar_fill",
            "sprite:hp_bar_fill_back",
        },
        // The play screen's controls: the attack stick, the roll buttons, the three skill buttons with their gauges, and
        // the aim bar shown while charging.
        ["Prefabs/UI/play_stick_set"] = new[]
        {
            "button:Joystick_attack0", "button:btt_right_set", "button:btt_left_set", "object:btt_auto_fire0_set",
            "object:btt_auto_fire1_set", "button:btt_skill_set0", "object:btt_skill_set0/skill0_set",
            "sprite:btt_skill_set0/ui_btt_skill_icon0", "sprite:btt_skill_set0/ui_btt_skill_color0",
            "sprite:btt_skill_set0/skill_bar_fill0_1", "sprite:btt_skill_set0/skill_bar_fill0_2",
            "sprite:btt_skill_set0/skill_bar_fill0_3", "object:btt_skill_set0/select_toggle_set0", "button:btt_skill_set1",
            "object:btt_skill_set1/skill1_set", "sprite:btt_skill_set1/ui_btt_skill_icon1",
            "sprite:btt_skill_set1/ui_btt_skill_color1", "sprite:btt_skill_set1/skill_bar_fill1_1",
            "sprite:btt_skill_set1/skill_bar_fill1_2", "sprite:btt_skill_set1/skill_bar_fill1_3",
            "object:btt_skill_set1/select_toggle_set1", "button:btt_skill_set2", "object:btt_skill_set2/skill2_set",
            "sprite:btt_skill_set2/ui_btt_skill_icon2", "sprite:btt_skill_set2/ui_btt_skill_color2",
            "sprite:btt_skill_set2/skill_bar_fill2_1", "sprite:btt_skill_set2/skill_bar_fill2_2",
            "sprite:btt_skill_set2/skill_bar_fill2_3", "object:btt_skill_set2/select_toggle_set2", "object:aim_bar_set",
            "sprite:aim_bar_set/uisprite_aim_bar", "label:aim_bar_set/txt_aim_num",
        },
        // The end of play: the win, lose and survival-step texts and the next button, which shows after a while.
        ["Prefabs/UI/text_gameover"] = new[]
        {
            "sprite:text_win", "sprite:text_lose", "object:text_completed_set", "label:text_completed_set/text_step",
            "object:btt_go_to_next_set", "button:btt_go_to_next_set/btt_go_to_next",
        },
        // The share popup of the result (a level reached, a chapter cleared) and of the mission screen (the tutorial
        // cleared): its picture and texts, the share button with the reward for sharing, and the continue button.
        ["Prefabs/UI/popup_share_result"] = new[]
        {
            "button:Btt_touch", "object:Facebook_event", "object:Facebook_event_chapter", "sprite:Share_image_bg",
            "label:ItemUILabel_txt", "label:ItemUILabel", "object:popup_bg_b", "button:Btt_facebook_connect",
            "label:txt_facebook_request", "button:popup_Btt_continue",
        },
        // The tutorial's mask: the dimming that a step may block the screen with (its tap runs the step's action), the
        // step's text, the guides of the shot, dodge and PVP dodge steps, and the markers that point at the target.
        ["Prefabs/UI/tutorial_mask_set"] = new[]
        {
            "button:mask_img", "label:tutorial_center_msg_text", "object:tutorial_shot_set", "object:tutorial_dodge_set",
            "object:tutorial_pvp_dodge_set", "object:wait_target_ani", "object:drag_target_ani", "object:drag_img_ani",
        },
        // The chat window that every screen loads: the chat list (whose lines the admin commands are read from), the
        // input and the button that shows them.
        ["Prefabs/UI/ChatWindow"] = new[]
        {
            "object:ChatTextList", "textlist:ChatTextList/ChatTextListUILabel", "input:ChatInput", "button:Btt_chat",
        },
        // The mail box: its tabs (items, present points, currencies) with their selection and waiting-mail marks, the
        // list of mails and the claim-all button.
        ["Prefabs/UI/popup_event"] = new[]
        {
            "button:Btt_event_close", "button:Btt_tab_0", "button:Btt_tab_1", "button:Btt_tab_2", "object:select_tab_0",
            "object:select_tab_1", "object:select_tab_2", "object:mark_tab_0", "object:mark_tab_1", "object:mark_tab_2",
            "object:popup_empty", "button:Btt_all_ok_gift", "scroll:event_list_Panel", "grid:event_list_Panel/buddy_list_grid",
        },
        // One mail of the mail box; the box names its widgets by the mail's number.
        ["Prefabs/UI/mail_element"] = new[]
        {
            "button:item_icon", "sprite:item_color", "sprite:rarity_num", "label:txt_reward_01", "label:txt_Contents_01",
            "label:txt_time", "button:Btt_ok_gift",
        },
        // The attendance popups: the month's daily rewards (days 1 to 7, their marks hidden until the days are past)
        // and the weekly one (today's reward 0 and the seven days' rewards 1 to 7), each with its mark; the close
        // button's function is the prefab's.
        ["Prefabs/UI/popup_Daily"] = new[]
        {
            "sprite:reward_item1", "label:reward_num1", "-object:mark_1", "sprite:reward_item2", "label:reward_num2",
            "-object:mark_2", "sprite:reward_item3", "label:reward_num3", "-object:mark_3", "sprite:reward_item4",
            "label:reward_num4", "-object:mark_4", "sprite:reward_item5", "label:reward_num5", "-object:mark_5",
            "sprite:reward_item6", "label:reward_num6", "-object:mark_6", "sprite:reward_item7", "label:reward_num7",
            "-object:mark_7", "button:Btt_daily_close>EH_btn_daily_close",
        },
        ["Prefabs/UI/popup_Daily02"] = new[]
        {
            "sprite:reward_item0", "label:reward_num0", "object:mark_0", "sprite:reward_item1", "label:reward_num1",
            "object:mark_1", "sprite:reward_item2", "label:reward_num2", "object:mark_2", "sprite:reward_item3",
            "label:reward_num3", "object:mark_3", "sprite:reward_item4", "label:reward_num4", "object:mark_4",
            "sprite:reward_item5", "label:reward_num5", "object:mark_5", "sprite:reward_item6", "label:reward_num6",
            "object:mark_6", "sprite:reward_item7", "label:reward_num7", "object:mark_7",
            "button:Btt_daily_close>EH_btn_daily_close",
        },
        // A web notice: its content area (title, text and pictures, which the notice control adds) or the web view,
        // and the button to the list of notices.
        ["Prefabs/UI/popup_notice"] = new[]
        {
            "button:Btt_notice_close", "button:Btt_notice_list>EH_btn_Notice", "scroll:content", "grid:content/notice_grid",
            "object:content/notice_grid/notice_item_element",
        },
        // The list of web notices, also the popup of one web event (its banner and the "not again today" box).
        ["Prefabs/UI/popup_notice_list"] = new[]
        {
            "button:Btt_notice_close", "scroll:notice_list_Panel", "grid:notice_list_Panel/notice_grid",
            "button:Btt_event_close", "texture:popup_bg_event", "checkbox:notice_Checkbox",
        },
        // A notice's title row (in the list, and above the notice's text), its text and one picture.
        ["Prefabs/UI/notice_title_element"] = new[]
        {
            "label:txt_notice_title", "label:txt_notice_date", "button:Btt_ok_detail", "label:Btt_ok_detail/txt_ok_detail",
        },
        ["Prefabs/UI/notice_txt"] = new[] { "label:" },
        ["Prefabs/UI/notice_pic"] = new[] { "texture:" },
        // The quest window: its tabs (basic, daily, event; the tab function is the prefab's) and the list of quests.
        ["Prefabs/UI/popup_quest"] = new[]
        {
            "button:Btt_quest_close", "object:empty_text_quest", "button:Btt_tab_0>EH_btn_QuestSection",
            "button:Btt_tab_1>EH_btn_QuestSection", "button:Btt_tab_2>EH_btn_QuestSection", "object:select_tab_0",
            "object:select_tab_1", "object:select_tab_2", "object:mark_tab_0", "object:mark_tab_1", "object:mark_tab_2",
            "scroll:quest_list_Panel", "grid:quest_list_Panel/quest_list_grid",
        },
        // One quest of the window; the window names its widgets by the row.
        ["Prefabs/UI/quest_item"] = new[]
        {
            "label:txt_quest_name", "label:txt_quest_explain", "object:process", "label:process/txt_clear_num",
            "label:process/txt_clear_per", "slider:process/uisprite_clear_bar", "button:Btt_quest_reward", "object:clear",
            "object:Background_questitem_complete", "object:reward", "label:reward/txt_reward_name",
            "label:reward/txt_reward_num", "sprite:reward/image_reward_pic",
        },
        // The reward of a claimed quest.
        ["Prefabs/UI/popup_set_ok_item_reward"] = new[]
        {
            "sprite:popup_image_gold", "label:popup_txt_cost_num", "button:Btt_Rewards",
        },
        // The system messages: items dropped, items others got, quests done and notifications.
        ["Prefabs/UI/ui_item_message"] = new[] { "label:ItemUILabel" },
        ["Prefabs/UI/ui_item_message2"] = new[] { "label:ItemUILabel" },
        ["Prefabs/UI/ui_quest_message"] = new[] { "label:ItemUILabel" },
        ["Prefabs/UI/ui_noti_message"] = new[] { "label:NotiUILabel" },
        // A friend's invite, and the popup that joins it (the consumables to take along, the time left).
        ["Prefabs/UI/popup_invite_call"] = new[] { "label:txt_invite_call_name", "button:Btt_invite_call_ok" },
        ["Prefabs/UI/popup_PvE_join"] = new[]
        {
            "label:txt_PvE_join_name", "label:txt_popup_stop_Time", "button:Btt_PvE_join_accept",
            "button:Btt_PvE_join_cancel", "label:consume_set_txt_consume_gold_num_pvp",
            "label:consume_set_txt_consume_cash_num_pvp", "grid:consume_set_list_grid_pvp",
        },
        // The inventory's popups: sell, level upgrade, rarity upgrade (its arrow fills as the try runs) and their
        // results, and the item detail (from the detail button, and from a long press on a slot).
        ["Prefabs/UI/popup_sell_item_Panel"] = new[]
        {
            "label:popup_txt_cost_num", "button:Btt_sell", "button:Btt_close_sell", "label:popup_txt_item_name",
            "sprite:popup_rarity_num", "sprite:popup_item", "label:popup_txt_item_g_num", "sprite:popup_img_chapter_bg",
            "sprite:popup_item_rune", "sprite:popup_rune_circle",
        },
        ["Prefabs/UI/popup_upgrade_item_panel"] = new[]
        {
            "object:upgrade_prev", "label:upgrade_prev/popup_item_pre_Lv", "label:upgrade_prev/txt_item_stat_prev",
            "object:upgrade_result", "label:upgrade_result/popup_item_after_Lv", "label:upgrade_result/txt_item_stat_result",
            "label:popup_txt_cost_num", "button:Btt_upgrade", "button:Btt_close_upgrade",
        },
        ["Prefabs/UI/popup_upgrade_rarity_panel"] = new[]
        {
            "object:upgrade_prev", "sprite:upgrade_prev/popup_item_pre_grade", "label:upgrade_prev/txt_item_stat_prev",
            "object:prev_chapter_set", "label:prev_chapter_set/prev_chapter_txt", "object:upgrade_result",
            "sprite:upgrade_result/popup_item_after_grade", "label:upgrade_result/txt_item_stat_result",
            "object:result_chapter_set", "label:result_chapter_set/result_chapter_txt", "sprite:Upgrade_arrow",
            "button:Btt_rarity_up_odin", "label:popup_txt_odin_num", "label:popup_txt_Probability_of_success_odin",
            "label:popup_txt_Probability_of_success_odin_add", "button:Btt_rarity_up_gold", "label:popup_txt_gold_num",
            "label:popup_txt_Probability_of_success_gold", "label:popup_txt_Probability_of_success_gold_add",
            "button:Btt_close_upgrade",
        },
        ["Prefabs/UI/popup_equipment_levelup"] = new[] { "sprite:Lv_icon" },
        ["Prefabs/UI/popup_equipment_levelup_fail"] = new[] { "sprite:Lv_icon" },
        ["Prefabs/UI/popup_item_detail_Panel"] = ItemDetail,
        ["Prefabs/UI/popup_item_detail02_Panel"] = ItemDetail,
        // The buy confirmation of a shop item, a shop pack, an event shop item or a lottery card.
        ["Prefabs/UI/popup_buy_equip_item_Panel"] = new[]
        {
            "label:popup_item_name", "sprite:popup_item", "sprite:popup_item_rune", "sprite:popup_rune_circle",
            "sprite:popup_rarity_num", "label:popup_txt_item_g", "label:popup_txt_item_g_num", "sprite:popup_img_chapter_bg",
            "label:popup_txt_item_Rarity", "label:popup_txt_message", "object:txt_item_stat_set",
            "label:txt_item_stat_set/popup_txt_stat01", "label:txt_item_stat_set/popup_txt_item_stat",
            "label:txt_item_stat_set/popup_txt_item_option", "object:txt_item_name_set", "label:txt_item_name_set/txt_item_name",
            "label:popup_txt_cost", "sprite:popup_image_gold", "label:popup_txt_cost_num", "sprite:cost_image_count",
            "label:txt_cost_count", "button:Btt_shop_buy_item", "button:Btt_popup_set_ok", "button:Btt_close",
        },
        // The shops' popup (gold, life, cash packs): its rows are inventory slots in its grid.
        ["Prefabs/UI/main_popup_shop"] = new[]
        {
            "label:popup_item_name", "grid:select_shop_grid", "button:Btt_close",
        },
        // The event shop's popup: its items are inventory slots in its grid; its close button closes the top popup.
        ["Prefabs/UI/popup_event_item_Panel"] = new[]
        {
            "label:popup_title", "label:popup_txt_message", "label:popup_time", "label:txt_help",
            "label:txt_facebook_request", "button:Btt_facebook_connect", "object:popup_buy_item_Panel_set",
            "grid:popup_buy_item_Panel_set/select_shop_grid", "button:Btt_close>RemovePopupUI",
        },
        // The waiting popup (also the lottery's "mixing the cards" cover).
        ["Prefabs/UI/popup_set_empty"] = new[]
        {
            "sprite:black_bg", "object:popup_bg", "label:txt_popup_set_empty_contents",
        },
        // The lottery's result (win or boom) with its buttons, and a result's share popup.
        ["Prefabs/UI/popup_lotto_result"] = new[]
        {
            "sprite:Background", "texture:bg_texture", "object:Fx_card_select", "object:Fx_success_set", "object:success_icon",
            "object:Fx_fail_set", "object:Item_panel", "sprite:popup_item", "sprite:popup_item_rune", "sprite:popup_rune_circle",
            "label:txt_popup_set_ok_no_name", "label:txt_popup_set_ok_no_caution", "label:txt_popup_contents_win",
            "label:popup_txt_cost_num", "label:popup_txt_cost_num_share", "sprite:popup_image_gold", "label:price_reset_00",
            "label:pick_count_num_00", "button:Btt_popup_set_ok_no_ok", "button:Btt_popup_set_ok_no_no",
            "label:Btt_popup_set_ok_no_no/txt_Cancel_popup_x", "button:Btt_GoBack_result", "button:Btt_popup_share_reward",
            "button:Btt_popup_share_continue", "button:Btt_close", "button:Btt_touch", "button:Btt_touch0",
        },
        ["Prefabs/UI/popup_set_ok"] = new[]
        {
            "label:txt_popup_set_ok_contents", "button:Btt_popup_set_ok", "label:Btt_popup_set_ok/txt_ok_popup_ok",
        },
        // The OK/NO popup (CGlobalUI.NGUIPopupSetOkNo, the title's quit popup, the lobby's sign-in prompt).
        ["Prefabs/UI/popup_set_ok_no"] = new[]
        {
            "label:txt_popup_set_ok_no_contents", "button:Btt_popup_set_ok_no_ok", "label:Btt_popup_set_ok_no_ok/txt_ok_popup_ok",
            "button:Btt_popup_set_ok_no_no", "label:Btt_popup_set_ok_no_no/txt_Cancel_popup_x",
        },
        // The options popup (OptionManager.ShowOptionPopup): language list, sign-ins, music, effects, vibration, help, close.
        ["Prefabs/UI/popup_option"] = new[]
        {
            "label:txt_option", "popuplist:Language_list", "button:Btt_Language", "label:txt_option_Language",
            "button:Btt_google_signin", "sprite:Btt_google_signin/Background_google_signin",
            "label:Btt_google_signin/txt_google_signin", "label:txt_option_google",
            "button:Btt_music", "sprite:Btt_music/Background_music", "label:Btt_music/txt_music", "label:txt_option_music",
            "button:Btt_SFX", "sprite:Btt_SFX/Background_SFX", "label:Btt_SFX/txt_SFX", "label:txt_option_SFX",
            "button:Btt_facebook", "sprite:Btt_facebook/Background_facebook", "label:Btt_facebook/txt_facebook",
            "label:txt_option_Facebook", "button:Btt_vibration", "sprite:Btt_vibration/Background_vibration",
            "label:Btt_vibration/Label_vibration", "label:txt_option_vibration", "button:Btt_Help",
            "label:Btt_Help/Label_help", "button:Btt_Close",
        },
        // PVP: the mission screen's wait for an opponent (its text, the bar that fills and empties, the cancel button).
        ["Prefabs/UI/pvp_wait_panel"] = new[]
        {
            "label:txt_pvp_wait_contents", "sprite:uisprite_wait_bar", "button:Btt_pvp_wait_ok",
        },
        // PVP play: the versus popup with both names (its tween's time is how long it stays), the opponent's card
        // (level, name, record, gear rarities), the opponent's HP bar, and the turns' set: the three dodge windows
        // (button, background, its guide animation, label), the "Dodge!" text, the turn's time (AP) bar, the turn
        // number and the guide. "label:NAME=KEY" is a label whose text is the localization's KEY, as the prefab sets it.
        ["Prefabs/UI/popup_VS"] = new[] { "scale:", "label:vs_player_name01", "label:vs_player_name02" },
        ["Prefabs/UI/popup_pvp_introduce"] = new[]
        {
            "sprite:player_pic01", "object:player_Lv01", "label:player_Lv01_num", "label:player_name01",
            "object:player_Entirely", "label:player_Entirely_num", "object:pvp_equip_title_set", "object:pvp_equip_value_set",
            "sprite:pvp_equip_value_set/player_weapon_num", "label:pvp_equip_value_set/player_weapon_g_num",
            "sprite:pvp_equip_value_set/player_armor_num", "label:pvp_equip_value_set/player_armor_g_num",
            "object:player_skill", "sprite:player_skill_img", "sprite:player_skill_num",
        },
        // The floating texts of play: a status sprite (slow, immune, a count) and a text (a PVP dodge).
        ["Prefabs/UI/UISprite_txt_set"] = new[] { "sprite:UISprite_txt" },
        ["Prefabs/UI/UIText_set"] = new[] { "label:UISprite_txt" },
        ["Prefabs/UI/play_PVP_HP"] = new[] { "label:uilabel_name", "label:uilabel_hp", "sprite:hp_bar_fill", "sprite:hp_bar_fill_back" },
        ["Prefabs/UI/play_pvp_set"] = new[]
        {
            "object:avoid_sel_set", "button:avoid_sel_set/Btt_avoid_sel_0", "sprite:avoid_sel_set/avoid_bg_0",
            "object:avoid_sel_set/avoid_bg_ani_0", "label:avoid_sel_set/txt_avoid_0", "button:avoid_sel_set/Btt_avoid_sel_1",
            "sprite:avoid_sel_set/avoid_bg_1", "object:avoid_sel_set/avoid_bg_ani_1", "label:avoid_sel_set/txt_avoid_1",
            "button:avoid_sel_set/Btt_avoid_sel_2", "sprite:avoid_sel_set/avoid_bg_2", "object:avoid_sel_set/avoid_bg_ani_2",
            "label:avoid_sel_set/txt_avoid_2", "-label:txt_avoid=prefab_play_pvp_set_dodge", "label:uilabel_ap", "label:txt_ap",
            "sprite:ap_bar_fill", "object:turn_num", "sprite:turn_num/img_turn_num", "object:guide_set", "object:move_set",
        },
        // PVP play's end: the win, lose and draw texts and the winner's name.
        ["Prefabs/UI/text_PvP_gameover"] = new[]
        {
            "sprite:text_win", "sprite:text_lose", "sprite:text_draw", "sprite:text_back", "label:txt_winner_ment",
            "label:txt_win_num", "label:txt_winner_name",
        },
    };

    public static void Build(string scene)
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        if (scene == "GamePlay")
        {
            // The play scene's own objects, which the managers find by name.
            foreach (string part in new[] { "BackGround", "Terrain", "ModelPlayer", "ModelMissile", "CameraTarget", "AudioSource", "ikPosition" })
                new GameObject(part);
            new GameObject("Hierarchy").AddComponent<CHierarchy>().obSoundRoot = new GameObject("SoundRoot");
        }

        var root = new GameObject("UI Root");
        // The play scene's UI stands apart from the play field, as under its own camera, so that the world's rays and
        // contacts never meet the buttons' colliders.
        if (scene == "GamePlay")
            root.transform.position = new Vector3(0f, -1000f, 0f);
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        var anchor = new GameObject("Anchor");
        anchor.transform.parent = root.transform;
        anchor.AddComponent<UIPanel>();

        CUI screen = AddScreen(scene, root);
        if (screen != null)
        {
            screen.m_goUIRoot = root;
            // The screen's scene name, as the scene file sets it (the screens that set it themselves set the same name).
            screen.m_strCurUI = scene;
            // The play scene's screen is marked as in game, so that the client's start there removes the lobby's models.
            if (scene == "GamePlay")
                screen.nowLifeTime = CDefine.INGAME;
            if (Widgets.TryGetValue(scene, out string[] widgets))
            {
                foreach (string widget in widgets)
                    AddWidget(anchor.transform, widget, root, false);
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

    // Fills a prefab that has a widget list; the player hands this to the engine stand-in.
    public static void BuildPrefab(string path, GameObject prefab)
    {
        if (Prefabs.TryGetValue(path, out string[] widgets))
        {
            foreach (string widget in widgets)
                AddWidget(prefab.transform, widget, null, true);
        }
    }

    // The other assets without a file that the game loads: the PVP players' animator override controllers play the
    // models' state machine.
    public static void BuildAsset(string path, UnityEngine.Object asset)
    {
        if (asset is AnimatorOverrideController controller && path.StartsWith("Prefabs/Animator/user_"))
            controller.runtimeAnimatorController = ModelController();
    }

    // A collider part: the part's collision script and its box (centre and size in the model's space), a trigger.
    static void AddPart(GameObject go, CCollisionProcess.e_CollisionPart part, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = true;
        go.AddComponent<CCollisionProcess>().COLLISION_PART = part;
    }

    // The models' animator controller: a state for each animation state of the game, tagged "NUMBER.NAME", which
    // the controller enters from any state when its iState parameter takes that number; it starts in Idle, the
    // motions played once (a shot, a roll, a hit, an attack, the spawn) go back to Idle after a second, and a boss's
    // summoning cry goes after a second to a state with no tag (which the game reads as None, the summon's end).
    static RuntimeAnimatorController ModelController()
    {
        var controller = new RuntimeAnimatorController();
        for (int i = 0; i < (int)CAnimatorController.e_State.Max; i++)
            EngineHost.AddAnyStateTransition(controller, "iState", i, Tag((CAnimatorController.e_State)i));
        EngineHost.SetDefaultState(controller, Tag(CAnimatorController.e_State.Idle));
        foreach (CAnimatorController.e_State once in new[] { CAnimatorController.e_State.AttackShoot, CAnimatorController.e_State.Roll,
            CAnimatorController.e_State.Hit, CAnimatorController.e_State.HitByAttack, CAnimatorController.e_State.Attack, CAnimatorController.e_State.Spawn })
            EngineHost.AddExit(controller, Tag(once), 1f, Tag(CAnimatorController.e_State.Idle));
        EngineHost.AddExit(controller, Tag(CAnimatorController.e_State.mon_crying), 1f, string.Empty);
        return controller;
    }

    static string Tag(CAnimatorController.e_State state) => (int)state + "." + state;

    // A prefab's widgets are made through Find, which gives a prefab (an asset, not in the scene) its missing children.
    static void AddWidget(Transform parent, string spec, GameObject screen, bool inPrefab)
    {
        bool hidden = spec.StartsWith('-');
        spec = spec.TrimStart('-');
        int colon = spec.IndexOf(':');
        string kind = spec.Substring(0, colon);
        string name = spec.Substring(colon + 1);
        string handler = null;
        string key = null;
        int equals = name.IndexOf('=');
        if (equals >= 0)
        {
            key = name.Substring(equals + 1);
            name = name.Substring(0, equals);
        }
        int arrow = name.IndexOf('>');
        if (arrow >= 0)
        {
            handler = name.Substring(arrow + 1);
            name = name.Substring(0, arrow);
        }

        int slash = name.LastIndexOf('/');
        if (slash >= 0)
        {
            parent = parent.Find(name.Substring(0, slash));
            name = name.Substring(slash + 1);
        }
        GameObject go;
        if (name.Length == 0)
            go = parent.gameObject;
        else if (inPrefab || parent.Find(name) != null)
            go = parent.Find(name).gameObject;
        else
        {
            go = new GameObject(name);
            go.transform.parent = parent;
        }
        switch (kind)
        {
            case "label":
                go.AddComponent<UILabel>();
                if (key != null)
                    go.AddComponent<CLocalizeComp>().m_strKey = key;
                break;
            case "sprite": go.AddComponent<UISprite>(); break;
            case "texture": go.AddComponent<UITexture>(); break;
            case "fadelabel":
                go.AddComponent<UILabel>();
                go.AddComponent<TweenAlpha>();
                break;
            case "slider": go.AddComponent<UISlider>(); break;
            case "animation": go.AddComponent<Animation>(); break;
            case "checkbox": go.AddComponent<UICheckbox>(); break;
            case "popuplist": go.AddComponent<UIPopupList>(); break;
            case "grid": go.AddComponent<UIGrid>(); break;
            case "scale": go.AddComponent<TweenScale>(); break;
            case "tween":
                go.AddComponent<UISprite>();
                go.AddComponent<TweenScale>().callWhenFinished = handler;
                go.SetActive(false);
                break;
            case "monster":
                go.AddComponent<CAnimatorMonster>();
                go.GetComponent<Animator>().runtimeAnimatorController = ModelController();
                break;
            case "woman":
            case "man":
                go.AddComponent<CAnimatorUser>().character = kind == "man" ? CAnimatorUser.e_Character.man : CAnimatorUser.e_Character.woman;
                go.GetComponent<Animator>().runtimeAnimatorController = ModelController();
                // The shot's clip lets the arrow go (a held skill's shot) halfway through.
                EngineHost.AddEvent(go.GetComponent<Animator>().runtimeAnimatorController, Tag(CAnimatorController.e_State.AttackShoot), 0.5f, "onShot");
                break;
            case "body":
                AddPart(go, CCollisionProcess.e_CollisionPart.BODY, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f));
                break;
            case "weapon":
                AddPart(go, CCollisionProcess.e_CollisionPart.WEAPON, new Vector3(0f, 1f, 1f), new Vector3(1f, 1f, 1.2f));
                break;
            case "missile":
                AddPart(go, CCollisionProcess.e_CollisionPart.BODY, Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f));
                break;
            case "mesh":
                var mesh = go.AddComponent<SkinnedMeshRenderer>();
                mesh.sharedMesh = new Mesh();
                mesh.material = (Material)Resources.Load(name, typeof(Material));
                break;
            case "panel": go.AddComponent<UIPanel>(); break;
            case "center": go.AddComponent<UICenterOnChild>(); break;
            case "scroll":
                go.AddComponent<UIPanel>();
                go.AddComponent<UIDraggablePanel>();
                break;
            case "textlist":
                go.AddComponent<UITextList>().textLabel = go.AddComponent<UILabel>();
                break;
            case "input":
                var label = new GameObject(name + "_label").AddComponent<UILabel>();
                label.transform.parent = go.transform;
                go.AddComponent<UIInput>().label = label;
                break;
            case "button":
                go.AddComponent<UISprite>();
                go.AddComponent<BoxCollider>();
                go.AddComponent<UIButton>();
                var message = go.AddComponent<UIButtonMessage>();
                message.target = screen;
                message.functionName = handler;
                break;
        }
        if (hidden)
            go.SetActive(false);
    }
}
