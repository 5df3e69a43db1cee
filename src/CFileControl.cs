/*
 * Saves a set of UI flags and option settings to an XML file named save.xml and restores them from
 * it. SaveFile builds a root element with three children in a fixed order: save holds the
 * CGlobalUI flags, option holds sound, effects, language, vibrate and two shown flags, and newitem
 * holds the NewItems entries. It then writes the file to a folder that depends on the platform.
 * LoadFile reads the same path and finds the children by position 0, 1 and 2 rather than by
 * element name, so it relies on that order. LoadFromFile reads nothing and only tells the client
 * that this control has finished loading.
 */
using System;
using System.Xml;
using System.IO;
using UnityEngine;

public class CFileControl : CControl
{
    public CFileControl(EControlID id, float priority)
        : base(id, priority)
    {
    }

    override public void OnDestroy()
    {
    }

    override public void Init()
    {
    }

    override public void Update()
    {
    }

    /// <summary>
    /// Loading completes at once because no file is read here; the file is read only when LoadFile
    /// is called.
    /// </summary>
    override public void LoadFromFile(){
        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    public void LoadFile()
    {
        string fileName = "save.xml";
        string path = "";

        // Desktop players and editors keep the file under the project's StreamingAssets folder,
        // and every other platform uses persistentDataPath. This switch must match the one in
        // SaveFile, or saved data will not be found on load.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                path = Application.dataPath + "/StreamingAssets/" + fileName;
                break;
            default:
                path = Application.persistentDataPath + "/" + fileName;
                break;
        }
        // With no file, every value keeps its current setting, so a first launch runs on defaults.
        if (!File.Exists(path))
        {
            return;
        }

        XmlDocument doc = new XmlDocument();
        // A null resolver means no external resources named by the document are fetched while it
        // loads.
        doc.XmlResolver = null;
        doc.Load(path);
        XmlElement xmlElement = doc.DocumentElement;
        XmlNodeList nodes = xmlElement.ChildNodes;
        // The root must have at least one child, and the first one is taken as the save element
        // whatever its name.
        XmlAttributeCollection attr = nodes[0].Attributes;

        // Each key follows the same pattern: a missing or empty attribute keeps the current value.
        // Otherwise bool.Parse reads the text, accepting any casing of True or False, which is
        // what SaveFile writes. Any other text throws and ends the load partway.
        string _find = "AccountTerm";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.bIsTermsAcceptedValue = bool.Parse(attr[_find].Value);
        _find = "PLAYPVP";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.playPvp = bool.Parse(attr[_find].Value);
        _find = "PLAYSURVIVAL";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.playSurvival = bool.Parse(attr[_find].Value);
        _find = "LOGINMSG";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.loginMessage = bool.Parse(attr[_find].Value);
        _find = "UPGRADEMSG";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.upgradeMessage = bool.Parse(attr[_find].Value);
        _find = "FIRSTUPGRADE";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.firstUpgrade = bool.Parse(attr[_find].Value);
        _find = "FIRSTSKILL";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.firstUpgradeSkill = bool.Parse(attr[_find].Value);
        _find = "OPENSURVIVAL";
        if (attr[_find] != null)
            if (!attr[_find].Value.Equals(string.Empty))
                CSingleton<CGlobalUI>.Instance.openSurvival = bool.Parse(attr[_find].Value);

        // Files with only a save child still load the flags and skip the options.
        if (nodes.Count > 1)
        {
            attr = nodes[1].Attributes;
            // Attributes is null when the child is not an element, such as a comment or a text
            // node.
            if (attr != null)
            {
                _find = "BGM";
                if (attr[_find] != null)
                    if (!attr[_find].Value.Equals(string.Empty))
                    {
                        
                        bool b = bool.Parse(attr[_find].Value);
                        // The option control is looked up again for each attribute, and the cast
                        // assumes that CI_OPTION_CONTROL maps to a COptionControl.
                        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        oC.ESound = b ? COptionControl.E_SOUND.SOUND_ON : COptionControl.E_SOUND.SOUND_OFF;
                    }
                _find = "SFX";
                if (attr[_find] != null)
                    if (!attr[_find].Value.Equals(string.Empty))
                    {
                        bool b = bool.Parse(attr[_find].Value);
                        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        oC.EFx = b ? COptionControl.E_FX.FX_ON : COptionControl.E_FX.FX_OFF;
                    }
                _find = "LANGUAGE";
                if (attr[_find] != null)
                    if (!attr[_find].Value.Equals(string.Empty))
                    {
                        // The language is stored as the raw attribute text, with no parsing or
                        // check.
                        string s = attr[_find].Value;
                        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        oC.Language = s;
                    }
                _find = "VIBRATE";
                if (attr[_find] != null)
                    if (!attr[_find].Value.Equals(string.Empty))
                    {
                        bool b = bool.Parse(attr[_find].Value);
                        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        oC.EVibrate = b ? COptionControl.E_VIBRATE.VIBRATE_ON : COptionControl.E_VIBRATE.VIBRATE_OFF;
                    }
                _find = "GOOGLE";
                if (attr[_find] != null)
                    if (!attr[_find].Value.Equals(string.Empty))
                    {
                        bool b = bool.Parse(attr[_find].Value);
                        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        oC.isAchievementShowed = b;
                    }
                _find = "FACEBOOK";
                if (attr[_find] != null)
                    if (!attr[_find].Value.Equals(string.Empty))
                    {
                        bool b = bool.Parse(attr[_find].Value);
                        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
                        oC.isFacebookShowed = b;
                    }
            }
        }
        // The third child holds the new item list.
        if (nodes.Count > 2)
        {
            attr = nodes[2].Attributes;
            if (attr != null)
            {
                // The list is emptied first, so the file's entries replace the current ones
                // instead of merging with them.
                CSingleton<CGlobalUI>.Instance.NewItems.Clear();
                // Every attribute is read in file order, whatever number its ID name carries, and
                // the list is keyed from 0 up as the other adders key it.
                for (int i = 0; i < attr.Count; i++)
                {
                    // Empty values and "0" are skipped and take no key. For example, ID0="12"
                    // ID1="0" ID2="7" load as key 0 with "12" and key 1 with "7".
                    if (attr[i] != null)
                        if (!attr[i].Value.Equals(string.Empty) && !attr[i].Value.Equals("0"))
                            CSingleton<CGlobalUI>.Instance.NewItems.Add(CSingleton<CGlobalUI>.Instance.NewItems.Count, attr[i].Value);
                }
            }
        }
        // The tree is cleared and the reference is dropped once every value has been copied out.
        doc.RemoveAll();
        doc = null;
    }

    /// <summary>
    /// The children are appended as save, option and newitem, and LoadFile depends on that order.
    /// </summary>
    public void SaveFile()
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
        xmlDoc.AppendChild(xmlDeclaration);

        XmlElement xmlRoot = xmlDoc.CreateElement("root");

        XmlElement xmlElem = xmlDoc.CreateElement("save");
        // bool.ToString gives "True" or "False", which bool.Parse reads back on load.
        xmlElem.SetAttribute("AccountTerm", CSingleton<CGlobalUI>.Instance.bIsTermsAcceptedValue.ToString());
        xmlElem.SetAttribute("PLAYPVP", CSingleton<CGlobalUI>.Instance.playPvp.ToString());
        xmlElem.SetAttribute("PLAYSURVIVAL", CSingleton<CGlobalUI>.Instance.playSurvival.ToString());
        xmlElem.SetAttribute("LOGINMSG", CSingleton<CGlobalUI>.Instance.loginMessage.ToString());
        xmlElem.SetAttribute("UPGRADEMSG", CSingleton<CGlobalUI>.Instance.upgradeMessage.ToString());
        xmlElem.SetAttribute("FIRSTUPGRADE", CSingleton<CGlobalUI>.Instance.firstUpgrade.ToString());
        xmlElem.SetAttribute("FIRSTSKILL", CSingleton<CGlobalUI>.Instance.firstUpgradeSkill.ToString());
        xmlElem.SetAttribute("OPENSURVIVAL", CSingleton<CGlobalUI>.Instance.openSurvival.ToString());
        xmlRoot.AppendChild(xmlElem);

        xmlElem = xmlDoc.CreateElement("option");
        // The BGM and SFX values come from CGlobalUI here. On load they are written into the
        // option control's ESound and EFx instead.
        xmlElem.SetAttribute("BGM", CSingleton<CGlobalUI>.Instance.IsSoundOn.ToString());
        xmlElem.SetAttribute("SFX", CSingleton<CGlobalUI>.Instance.IsFXOn.ToString());
        COptionControl oC = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        xmlElem.SetAttribute("LANGUAGE", oC.Language);
        // Literal "True" and "False" strings match the format that bool.Parse expects on load.
        xmlElem.SetAttribute("VIBRATE", (oC.EVibrate == COptionControl.E_VIBRATE.VIBRATE_ON ? "True" : "False"));
        xmlElem.SetAttribute("GOOGLE", (oC.isAchievementShowed ? "True" : "False"));
        xmlElem.SetAttribute("FACEBOOK", (oC.isFacebookShowed ? "True" : "False"));
        xmlRoot.AppendChild(xmlElem);

        xmlElem = xmlDoc.CreateElement("newitem");
        // Each key is written as "ID" followed by the key number. On load the keys are renumbered
        // from 0 in file order, so any gaps in the numbering are closed.
        foreach (int i in CSingleton<CGlobalUI>.Instance.NewItems.Keys)
            xmlElem.SetAttribute("ID"+i.ToString(), CSingleton<CGlobalUI>.Instance.NewItems[i]);
        xmlRoot.AppendChild(xmlElem);

        xmlDoc.AppendChild(xmlRoot);

        string fileName = "save.xml";
        string path = "";

        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                // The StreamingAssets folder is created if it is missing, because saving into a
                // folder that does not exist would fail. Other platforms write straight into
                // persistentDataPath.
                if (!Directory.Exists(Application.dataPath + "/StreamingAssets/"))
                    Directory.CreateDirectory(Application.dataPath + "/StreamingAssets/");

                path = Application.dataPath + "/StreamingAssets/" + fileName;
                break;
            default:
                path = Application.persistentDataPath + "/" + fileName;
                break;
        }

        // Save overwrites any existing save.xml in full, so values not set above do not carry
        // over.
        xmlDoc.Save(path);
        xmlDoc.RemoveAll();
        xmlDoc = null;
    }
}
