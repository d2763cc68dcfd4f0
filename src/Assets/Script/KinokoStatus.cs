/*
 * Tracks which animation state a mushroom or bamboo-shoot character is in and sets its look to
 * match. Each Animation* method sets the shared animationMode field, returning early if that mode
 * is already set. It then stops or plays clips and moves the face texture on child renderers named
 * "Body". Update reads the same field each frame: it spins the object in rotate mode, and in
 * balance mode it starts or stops the "balance" clip based on Rigidbody speed. Which renderers are
 * searched, or whether KinokoV2 is called, depends on matching "Ver.1", "Ver.2", "Ver.3" or
 * "Takenoko" in ToString().
 */
using UnityEngine;

// Kinoko Character Status Class.
// Kinokoのキャラ状況を管理し、Animationを再生する。
// (2012/01/31) Ver 0.1  -----
// (2012/04/30) Ver 0.12 -----
// キノコと筍が混ざっているので、名前を変更。
[System.Serializable]
public class KinokoStatus : MonoBehaviour
{
    /// <summary>
    /// Current state shared by the Animation* methods and Update; each method checks it first, so a
    /// repeated call does not restart clips or reset the face.
    /// </summary>
    public KinokoAnimationMode animationMode = KinokoAnimationMode.KinokoAnimationIdle;
    public int animeMode = 0;
    
    // 顔のオフセットを設定する。
    private Vector2 faceOffsetNormal = new Vector2(0.0f,0.0f);          // 通常
    /// <summary>
    /// Each offset goes into mainTextureOffset of the Body renderer's second material and so shows
    /// a different part of the face texture; the drag face, for example, shifts it 0.75 in U and 0
    /// in V.
    /// </summary>
    private Vector2 faceOffsetDrag = new Vector2(0.75f,0.0f);           // ドラック中の顔
    private Vector2 faceOffsetBalance = new Vector2(0.0f,0.75f);        // バランスを崩したときの顔
    private Vector2 faceOffsetWink = new Vector2(0.25f,0.75f);          // おめめパチ。
    
    // 回転させる。
    // Args : None;
    // Return : None;
    public virtual void AnimationRotate(){
        // すでに回転中なら何もしない。
        if(animationMode == KinokoAnimationMode.KinokoAnimationRotate) return;
        // Only the mode changes and the clip stops here; Update does the actual turning each
        // frame.
        animationMode = KinokoAnimationMode.KinokoAnimationRotate;
        
        // アニメーションの停止
        GetComponent<Animation>().Stop();
    }
    
    // Idelアニメーションを再生する。
    public virtual void AnimationIdle()
    {
        if(animationMode == KinokoAnimationMode.KinokoAnimationIdle) return;
        animationMode = KinokoAnimationMode.KinokoAnimationIdle;
        GetComponent<Animation>().Stop();
        // A clip with this exact name must exist on the Animation component.
        GetComponent<Animation>().Play("idle");
        
        // 顔の表情を通常にするよ
        if(this.ToString().Contains("Ver.1") || this.ToString().Contains("Ver.3")){
			var bodyComponents3 = GetComponentsInChildren(typeof(SkinnedMeshRenderer));
			if(bodyComponents3 != null){
                for (int i=0; i<bodyComponents3.Length;++i){
                    // Only children named exactly "Body" are changed, and index 1 means the
                    // material array needs at least two entries.
                    if("Body" == ((SkinnedMeshRenderer)bodyComponents3[i]).gameObject.name) ((SkinnedMeshRenderer)bodyComponents3[i]).materials[1].mainTextureOffset = faceOffsetNormal;
                }
			}
        }
        else if(this.ToString().Contains("Ver.2")) (GetComponent("KinokoV2") as KinokoV2).idle();
        // タケノコの表情を通常にするよ
        else if(this.ToString().Contains("Takenoko")){
            var bodyComponents1 = GetComponentsInChildren(typeof(MeshRenderer));
			if(bodyComponents1 != null){
                for (int i=0; i<bodyComponents1.Length;++i){
                    if("Body" == ((MeshRenderer)bodyComponents1[i]).gameObject.name) ((MeshRenderer)bodyComponents1[i]).materials[1].mainTextureOffset = faceOffsetNormal;
                }
			}
        }
    }
    
    // ドラッグアニメーション。
    public virtual void AnimationDrag()
    {
        if(animationMode == KinokoAnimationMode.KinokoAnimationDrag) return;
        animationMode = KinokoAnimationMode.KinokoAnimationDrag;
        GetComponent<Animation>().Stop();
        // Resetting rotation undoes any spin built up in rotate mode, so the character hangs
        // upright while dragged.
        transform.localRotation = Quaternion.identity;
        
        if(this.ToString().Contains("Ver.1") || this.ToString().Contains("Ver.3")){
			var bodyComponents3 = GetComponentsInChildren(typeof(SkinnedMeshRenderer));
			if(bodyComponents3 != null){
                for (int i=0; i<bodyComponents3.Length;++i){
                    if("Body" == ((SkinnedMeshRenderer)bodyComponents3[i]).gameObject.name) ((SkinnedMeshRenderer)bodyComponents3[i]).materials[1].mainTextureOffset = faceOffsetDrag;
                }
			}
        }
        else if(this.ToString().Contains("Ver.2")) (GetComponent("KinokoV2") as KinokoV2).drag();
        // タケノコの表情をドラッグ中にするよ
        else if(this.ToString().Contains("Takenoko")){
            var bodyComponents1 = GetComponentsInChildren(typeof(MeshRenderer));
			if(bodyComponents1 != null){
                for (int i=0; i<bodyComponents1.Length;++i){
                    if("Body" == ((MeshRenderer)bodyComponents1[i]).gameObject.name) ((MeshRenderer)bodyComponents1[i]).materials[1].mainTextureOffset = faceOffsetDrag;
                }
			}
        }
        // The drag clip starts after the face is set, whereas idle plays its clip first.
        GetComponent<Animation>().Play("drag");
    }
    
    public virtual void AnimationBalance()
    {
        if(animationMode == KinokoAnimationMode.KinokoAnimationBalance) return;
        // No clip plays here; Update decides each frame whether the balance clip runs.
        animationMode = KinokoAnimationMode.KinokoAnimationBalance;
    }
    
    // ウインクさせる。
    public virtual void AnimationWink()
    {
        if(animationMode == KinokoAnimationMode.KinokoAnimationWink) return;
        // Wink does no version check and does not stop the current clip; only SkinnedMeshRenderer
        // children named Body get the wink face.
        animationMode = KinokoAnimationMode.KinokoAnimationWink;
        
        var bodyComponents = GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        if(bodyComponents != null){
            for (int i=0; i<bodyComponents.Length;++i){
                if("Body" == ((SkinnedMeshRenderer)bodyComponents[i]).gameObject.name) ((SkinnedMeshRenderer)bodyComponents[i]).materials[1].mainTextureOffset = faceOffsetWink;
            }
        }
    }
    
    // Run animation.
    // Args : None;
    // Return : None;
    public virtual void Update()
    {
        switch (animationMode){
            case KinokoAnimationMode.KinokoAnimationRotate:
                // Spins about the local Y axis at 100 degrees per second; at 60 frames per second,
                // deltaTime of about 0.0167 gives about 1.67 degrees per frame.
                transform.Rotate(0f, Time.deltaTime * 100, 0f);
                break;
            case KinokoAnimationMode.KinokoAnimationBalance:
                // Balance mode needs a Rigidbody on the same object.
                Rigidbody rigidbody = ((Rigidbody)GetComponent(typeof(Rigidbody)));
                
                // Below 0.3 units per second the character counts as settled and the clip stops.
                // At or above it the clip starts once, and the IsPlaying check keeps the face from
                // being reset every frame.
                if(rigidbody.velocity.magnitude < 0.3f){
                    if(this.GetComponent<Animation>().IsPlaying("balance")) this.GetComponent<Animation>().Stop();
                }else{
                    if(!this.GetComponent<Animation>().IsPlaying("balance")){
                        this.GetComponent<Animation>().Stop();
                        this.GetComponent<Animation>().Play("balance");
                        if(this.ToString().Contains("Ver.1") || this.ToString().Contains("Ver.3")){
                            var bodyComponents3 = GetComponentsInChildren(typeof(SkinnedMeshRenderer));
                            if(bodyComponents3 != null){
                                for (int i=0; i<bodyComponents3.Length;++i){
                                    if("Body" == ((SkinnedMeshRenderer)bodyComponents3[i]).gameObject.name) ((SkinnedMeshRenderer)bodyComponents3[i]).materials[1].mainTextureOffset = faceOffsetBalance;
                                }
                            }
                        }else if(this.ToString().Contains("Ver.2")) (GetComponent("KinokoV2") as KinokoV2).balance();
                        // タケノコの表情をバランスを崩した顔にするよ
                        else if(this.ToString().Contains("Takenoko")){
                            var bodyComponents1 = GetComponentsInChildren(typeof(MeshRenderer));
                            if(bodyComponents1 != null){
                                for (int i=0; i<bodyComponents1.Length;++i){
                                    if("Body" == ((MeshRenderer)bodyComponents1[i]).gameObject.name) ((MeshRenderer)bodyComponents1[i]).materials[1].mainTextureOffset = faceOffsetBalance;
                                }
                            }
                        }
                    }
                }
                break;
        }
    }
      
    // main.
    // Args : None;
    // Return : None;
    public virtual void Main()
    {
    }
}
