/*
 * Loads the game config from a JSON text resource, parses each color set's hex strings into
 * colors, then indexes color sets, beads, stage backgrounds and containers by id and groups stage
 * rows into ordered stage lists. Init must run before any of the public lookups are read, and each
 * call rebuilds them all.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BeadSort.Config
{
public class CfgMgr
{
    public void LoadAndInitSelf()
    {
        var cfg = Resources.Load<TextAsset>("Config/Config");
        JO.Root jo = LitJson.JsonMapper.ToObject<JO.Root>(cfg.text);
        Init(jo);
    }
    //===========================================
    public void Init(JO.Root jo)
    {
        this.jo = jo;
        for (int i = 0; i < jo.colorSets.Length; i++)
        {
            jo.colorSets[i].Init();
        }
        
        colorSets = Util.List.ToDict(jo.colorSets, IdBase.GetId);
        beads = Util.List.ToDict(jo.beads, IdBase.GetId);
        stageBgs = Util.List.ToDict(jo.stageBgs, IdBase.GetId);
        containers = Util.List.ToDict(jo.containers, IdBase.GetId);
        stages = CollectStages(jo.stages);
        spStages = CollectStages(jo.spStages);
    }
    private List<Stage> CollectStages(JO.Stage[] jos)
    {
        // Rows that share a sort number are grouped into one Stage, and group 0 is dropped, so
        // rows with sort 0 never become a stage.
        var dict = Util.List.ToDictList(jos, SortBase.GetSort);
        if (dict.ContainsKey(0)) dict.Remove(0);
        
        List<Stage> list = new List<Stage>();
        foreach (var kv in dict)
        {
            list.Add(new Stage(kv.Value, kv.Key));
        }
        // Ascending by sort: groups 3, 1, 2 come out as 1, 2, 3. The comparer subtracts the two
        // sort values.
        list.Sort(SortBase.Sort);
        return list;
    }
    public void LogAll()
    {
    }
    //————————————————————————————————————
    public JO.Root jo;
    public Dictionary<string, ColorSet> colorSets;
    public Dictionary<string, Bead> beads;
    public Dictionary<string, StageBg> stageBgs;
    public Dictionary<string, Container> containers;
    public List<Stage> stages;
    public List<Stage> spStages;
}
public class IdBase
{
    public string id;
    public static string GetId(IdBase cfg)
    {
        return cfg.id;
    }
}//用于直接读取Excel的非唯一项(如显示功能)
public class PfbBase: IdBase
{
    public string pfbName;
}//带唯一Sort编号
public class SortBase
{
    public int sort;
    public static int GetSort(SortBase cfg)
    {
        return cfg.sort;
    }
    public static int Sort(SortBase a, SortBase b)
    {
        return a.sort - b.sort;
    }
}
}
