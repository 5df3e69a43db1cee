using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class CRandomTable
{
    private int m_nRandomIndex;
    private float m_fTime;

    private List<int> m_nRandomTable = new List<int>();


    public CRandomTable()
    {

    }

    public void Init()
    {
        string strCSVName = "randomTable.xml";

        XmlDocument doc = new XmlDocument();
        // No resolver, so external entities and DTDs in the file are never fetched.
        doc.XmlResolver = null;

        string strPath = ResourceSwitcher.StreamingAssetFilePath + strCSVName;

        // In Resources mode the table is read from streaming assets; otherwise from the updated,
        // encrypted copy.
        if (ResourceSwitcher.Mode == ResourceSwitcher.eMode.eResources)
        {
            Stream stream = CDefine.LoadStreamingAsset(strPath);

            doc.Load(stream);
        }
        else
        {
            strPath = ResourceSwitcher.LocalAssetBundlePath + ResourceSwitcher.GetXmlUpdateInfo(strCSVName).completeName;

            Stream stream = new MemoryStream(CEncryptor.DecryptToByte(strPath, "zemi" + Path.GetFileName(strCSVName)));

            doc.Load(stream);
        }

        LoadRandomTable(doc);
    }

    public void Update()
    {
        // The seed moves every 10 seconds only while no PVP connection is needed; during PVP it
        // stays on the value the server set.
        if (CSingleton<CClient>.Instance.GameMode.NeedPVPNetWork() == false)
        {
            if (m_fTime + 10.0f < Time.time)
            {
                m_fTime = Time.time;
                CreateSeed();
            }
        }
    }

    /// <summary>
    /// 랜덤 테이블 로드
    /// </summary>
    /// <param name="a_doc"></param>
    private void LoadRandomTable(XmlDocument a_doc)
    {
        XmlElement root = a_doc.DocumentElement;

        XmlNodeList rootNodes = root.ChildNodes;

        for (int i = 0; i < rootNodes.Count; ++i)
        {
            XmlAttributeCollection attCollection = rootNodes[i].Attributes;
            // Each child element adds the value of its first attribute; a non-integer value makes
            // int.Parse throw.
            m_nRandomTable.Add(int.Parse(attCollection[0].Value));
        }

        a_doc.RemoveAll();
        a_doc = null;
    }



    /// <summary>
    /// 서버가 클라이언트의 시드값을 알고 있으므로 결과적으로
    /// 정해진 시드값에 대한 인덱스만 바인딩하면 된다.
    /// nIndex가 두 개이상 쓰이는 루틴에서는 때때로 인덱스의 차이를 만들어주어야 한다.
    /// a_nSeedIndex의 << 2는 1, 2, 3, 4를 바인딩하는 것이므로
    /// 어떠한 루틴이 두 적에게 스킬을 쓰이게하는 루틴이라 가정한다면
    /// 루틴에서 a_nSeedIndex 값이 같을 때 nIndex 값을 2차이 나도록 해줄 수 있다.
    /// </summary>
    /// <param name="a_nSeedIndex"></param>
    /// <param name="nMin"></param>
    /// <param name="nMax"></param>
    /// <returns></returns>
    public int GetRandom(int a_nSeedIndex, int nMin, int nMax)
    {
        // Returns before the modulo, which would divide by zero when nMin equals nMax.
        if (nMin == nMax)
        {
            return nMin;
        }

        int nRandom = 0;

        // Reads from the seed index plus the offset, wrapping past the end. With 100 entries, seed
        // 90 and offset 15, the read index is (90 + 15) - 100 = 5.
        if (m_nRandomIndex + a_nSeedIndex < m_nRandomTable.Count)
        {
            nRandom = m_nRandomTable[m_nRandomIndex + a_nSeedIndex];
        }
        else
        {
            nRandom = m_nRandomTable[(m_nRandomIndex + a_nSeedIndex) - m_nRandomTable.Count];
        }      

        // The result is in [nMin, nMax); nMax itself is never returned.
        nRandom %= nMax - nMin;

        return nRandom + nMin;
    }





    /// <summary>
    /// float형도 있으니 이렇게 걍 나누자()
    /// </summary>
    /// <param name="a_nSeedIndex"></param>
    /// <param name="nMin"></param>
    /// <param name="nMax"></param>
    /// <returns></returns>
    public float GetRandom(int a_nSeedIndex, float nMin, float nMax)
    {
        if (nMin == nMax)
        {
            return nMin;
        }

        float nRandom = 0.0f;

        if (m_nRandomIndex + a_nSeedIndex < m_nRandomTable.Count)
        {
            nRandom = m_nRandomTable[m_nRandomIndex + a_nSeedIndex];
        }
        else
        {
            nRandom = m_nRandomTable[(m_nRandomIndex + a_nSeedIndex) - m_nRandomTable.Count];
        }

        // Table values are scaled by 0.01 before the modulo, so 250 becomes 2.5.
        nRandom *= 0.01f;
        nRandom %= nMax - nMin;

        // Rounded to two decimals through a culture-dependent "N2" string and parsed back.
        return float.Parse((nRandom + nMin).ToString("N2"));
    }





    /// <summary>
    /// 시드 생성
    /// </summary>
    /// <returns></returns>
    public int CreateSeed()
    {
        // The new index is drawn in [0, Count); an empty table always gives 0.
        m_nRandomIndex = CDefine.RANDOM.Next(0, m_nRandomTable.Count);
        return m_nRandomIndex;
    }

    public int GetRandomSeed()
    {
        return m_nRandomIndex;
    }



    /// <summary>
    /// 서버에서 시드값 전달받는 부분을 만들어줌
    /// </summary>
    /// <param name="n"></param>
    public void SetRandomSeed(int n)
    {
        // Server-given index; it is used as is, with no range check.
        m_nRandomIndex = n;
    }
}
