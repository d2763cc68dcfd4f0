// Stand-in for MetaMorph (a third-party morph component; the renderer's part): it keeps each morph's level,
// moved from start to end over the given time, and the animations played until stopped. No mesh is deformed.
using System.Collections.Generic;
using UnityEngine;
using Array = UnityScript.Lang.Array;

public class MetaMorph : MonoBehaviour
{
    class Morph
    {
        public float level, from, to, time, elapsed;
        public bool removing;
    }

    Dictionary<string, Morph> morphs;
    Dictionary<string, float> animations;

    public void Awake()
    {
        morphs = new Dictionary<string, Morph>();
        animations = new Dictionary<string, float>();
    }

    public void Update()
    {
        foreach (var pair in new List<KeyValuePair<string, Morph>>(morphs))
        {
            var m = pair.Value;
            m.elapsed += Time.deltaTime;
            m.level = m.time <= 0 || m.elapsed >= m.time ? m.to : m.from + (m.to - m.from) * m.elapsed / m.time;
            if (m.removing && m.level == m.to) morphs.Remove(pair.Key);
        }
        foreach (var name in new List<string>(animations.Keys)) animations[name] += Time.deltaTime;
    }

    public void mm_Morph_Add(string Morph_Name, float Start_Level, float End_Level, float TimeFrame)
    {
        morphs[Morph_Name] = new Morph { level = Start_Level, from = Start_Level, to = End_Level, time = TimeFrame };
    }

    public void mm_Morph_Remove(string Morph_Name, float TimeFrame)
    {
        if (!morphs.TryGetValue(Morph_Name, out var m)) return;
        morphs[Morph_Name] = new Morph { level = m.level, from = m.level, to = 0, time = TimeFrame, removing = true };
        if (TimeFrame <= 0) morphs.Remove(Morph_Name);
    }

    public Array mm_Morph_Level(string Morph_Name)
    {
        return new Array(morphs.TryGetValue(Morph_Name, out var m) ? m.level : 0f);
    }

    public Array mm_Morph_Playing()
    {
        var moving = new List<object>();
        foreach (var pair in morphs) if (pair.Value.level != pair.Value.to) moving.Add(pair.Key);
        return new Array(moving.ToArray());
    }

    public void mm_Animate_Play(string Morph_Animation_Name, float Speed_Multiple, int Style)
    {
        animations[Morph_Animation_Name] = 0;
    }

    public void mm_Animate_Stop(string Morph_Animation_Name, float Ease_Out)
    {
        animations.Remove(Morph_Animation_Name);
    }

    public Array mm_Animate_Frame(string Morph_Animation_Name)
    {
        return new Array(animations.TryGetValue(Morph_Animation_Name, out var t) ? t : 0f);
    }

    public Array mm_Animate_Playing()
    {
        return new Array(new List<string>(animations.Keys).ToArray());
    }

    public void mm_SetShape_Set(string Morph_Name, float Morph_Level)
    {
        morphs[Morph_Name] = new Morph { level = Morph_Level, from = Morph_Level, to = Morph_Level };
    }

    public void mm_SetShape_Reset()
    {
        morphs.Clear();
    }
}
