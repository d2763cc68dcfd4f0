/*
 * Drives a mushroom character's facial morphs (blink, drag, balance) by forwarding calls to a
 * MetaMorph component. The drag, balance and blink entry points first call resetAnimation, which
 * instantly removes whichever morph is flagged active, then add their own morph. FixedUpdate reads
 * the shared flags and randomly starts blink coroutines only while no drag or balance pose is
 * held. Every mm_ wrapper locates the MetaMorph holder through test_MetaMorph_Link and passes its
 * arguments on unchanged.
 */
using UnityEngine;
using System;
using System.Collections;

// キノコちゃんの毎フレームごとアニメーションを管理するクラス
// (2013/06/11) Ver 0.1 -----
[System.Serializable]
public class KinokoV2 : MonoBehaviour
{
    /// <summary>
    /// These flags record which morph is currently applied; resetAnimation clears them, and
    /// FixedUpdate reads the drag and balance ones to suppress blinking.
    /// </summary>
    public bool bBlinkAnimation;
    public bool bDragAnimation;
    public bool bBalanceAnimation;
    
    // MetaMorphプラグインが組み込まれているオブジェクト 未設定の場合は自身
    public GameObject MetaMorphScriptObject;
    
    // アニメーションスタイル
    private int Animation_Style_End = 0;
    private int Animation_Style_Freeze = 1;
    private int Animation_Style_Loop = 2;
    private int Animation_Style_PingPong = 3;
    
    // Unity Script Start
    public virtual void Start()
    {
        
    }
    
    // Animationモードをリセット
    public virtual void resetAnimation()
    {
        // Each active morph is removed with a zero TimeFrame, so the face snaps back at once
        // before the caller adds the next morph instead of cross-fading.
        if (bBlinkAnimation)
        {
            mm_Morph_Remove("blink", 0.0f);
            bBlinkAnimation = false;
        }
        if (bDragAnimation)
        {
            mm_Morph_Remove("drag", 0.0f);
            bDragAnimation = false;
        }
        if (bBalanceAnimation)
        {
            mm_Morph_Remove("balance", 0.0f);
            bBalanceAnimation = false;
        }
    }
    
    // Blink
    public  IEnumerator blink()
    {
        resetAnimation();
        bBlinkAnimation = true;
		// The morph rises from 0 to 1 over 0.20 s, and the matching wait keeps the removal from
		// starting before it reaches full level.
		mm_Morph_Add("blink", 0.0f, 1.0f, 0.20f);
        yield return new WaitForSeconds((float)0.20);
        
		// The second 0.20 s wait keeps the flag true through the fade-out, so one blink lasts 0.4
		// s in total.
		mm_Morph_Remove("blink", 0.20f);
        yield return new WaitForSeconds((float)0.20);
		bBlinkAnimation = false;
    }
    
    // Drag
    public virtual void drag()
    {
        // Unlike blink, the morph stays at full level and the flag stays set until another entry
        // point calls resetAnimation.
        resetAnimation();
        bDragAnimation = true;
		mm_Morph_Add("drag", 0.0f, 1.0f, 0.30f);
    }
    
    // Balance
    public virtual void balance()
    {
        resetAnimation();
        bBalanceAnimation = true;
		mm_Morph_Add("balance", 0.0f, 1.0f, 0.30f);
    }
    
    // Idle
    public virtual void idle()
    {
        resetAnimation();
    }
    
    // Update frame.
    public virtual void FixedUpdate()
    {
        // While drag or balance is held, no random blink is started, so blink never resets those
        // poses.
        if(bDragAnimation || bBalanceAnimation) return;
        // The integer Range excludes its maximum, giving 0 to 199, a 1-in-200 chance per physics
        // step; at Unity's default 0.02 s fixed step that averages one blink about every 4 s.
        if(UnityEngine.Random.Range(0, 200) == 0){
            StartCoroutine(blink());
        }
    }
    
    // ---------------
    // MetaMorph Functions
    // ---------------
    
    // モーフを足す、ゼロから1既定は0.25秒
    public virtual void mm_Morph_Add(string Morph_Name, float Start_Level, float End_Level, float TimeFrame)
    {
        // The target is resolved again on every call, then its MetaMorph component is fetched and
        // cast before the arguments are forwarded.
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		(obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Morph_Add(Morph_Name, Start_Level, End_Level, TimeFrame);
    }
    
    // モーフを減らす、1からゼロ既定は0.25秒
    public virtual void mm_Morph_Remove(string Morph_Name, float TimeFrame)
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
        (obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Morph_Remove(Morph_Name, TimeFrame);
    }
    
    // モーフのレベルを取得する
    public virtual UnityScript.Lang.Array mm_Morph_Level(string Morph_Name)
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		return (obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Morph_Level(Morph_Name);
    }
    
    // モーフが変形中かどうか判定する
    public virtual UnityScript.Lang.Array mm_Morph_Playing()
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		return (obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Morph_Playing();
    }
    
    // Animationを再生
    public virtual void mm_Animate_Play(string Morph_Animation_Name, float Speed_Multiple, int Style)
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		(obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Animate_Play(Morph_Animation_Name, Speed_Multiple, Style);
	}
	
    // Stop
    public virtual void mm_Animate_Stop(string Morph_Animation_Name, float Ease_Out)
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		(obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Animate_Stop(Morph_Animation_Name, Ease_Out);
    }
    
    // Get current animation level at time of server call
    public virtual UnityScript.Lang.Array mm_Animate_Frame(string Morph_Animation_Name)
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		return (obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Animate_Frame(Morph_Animation_Name);
    }
    
    // returns true if playing, false if finished
    public virtual UnityScript.Lang.Array mm_Animate_Playing()
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		return (obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_Animate_Playing();
    }
    
    // モーフ
    public virtual void mm_SetShape_Set(string Morph_Name, float Morph_Level)
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		(obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_SetShape_Set(Morph_Name, Morph_Level);
    }
    
    // モーフをすべてリセット
    public virtual void mm_SetShape_Reset()
    {
        GameObject obj = test_MetaMorph_Link(MetaMorphScriptObject);
		(obj.GetComponent(typeof(MetaMorph)) as MetaMorph).mm_SetShape_Reset();
    }
    
    // MetaMorphのリンクテスト
    public virtual GameObject test_MetaMorph_Link(GameObject MetaMorphObj)
    {
        GameObject child = null;
        // The component result is tested through Unity's implicit bool conversion, so an unset
        // field or one lacking MetaMorph falls back to this GameObject.
        if(MetaMorphObj == null || !MetaMorphObj.GetComponent(typeof(MetaMorph))){
            if(gameObject.GetComponent(typeof(MetaMorph))){
                child = gameObject;
            }else{
                // When neither object has MetaMorph, the message is logged, the editor is paused
                // with Debug.Break, and null is returned to the calling wrapper.
                Debug.Log("Cannot find Object with MetaMorph Script.");
                Debug.Break();
            }
        }else{
            child = MetaMorphObj;
        }
        return child;
    }
    
    // main
    public virtual void Main()
    {
    }
}
