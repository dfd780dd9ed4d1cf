/*
 * Plays a given clip on a target's Animator by placing it in the "CustomAnimation" slot of an
 * override controller and firing the matching trigger. A non-looping clip keeps the task active
 * until layer 0 has entered and then left the "Animation" state. A looping clip ends the task
 * right away while the Animator keeps looping. Clips are saved by name and registered with
 * TaskAnimationHelper so loading can fetch them again.
 */
using SimpleJSON;
using UnityEngine;

public class PlayAnimationTask : Task 
{
    private GameObject m_TargetObject;
    private AnimationClip m_AnimationClip;
    private bool m_Loop;
    private bool m_Entered;

    private Animator m_Animator;
    private AnimatorOverrideController m_OverrideController;

    public PlayAnimationTask()
    {
    }

    public PlayAnimationTask(GameObject targetObject, AnimationClip animationClip)
    {
        m_TargetObject = targetObject;
        m_AnimationClip = animationClip;
    }

    public override bool OnStart()
    {
        // A missing target or clip finishes the task immediately.
        if (!m_TargetObject || !m_AnimationClip) return true;

        m_Animator = m_TargetObject.GetComponent<Animator>();

        if (!m_Animator)
        {
            m_Animator = m_TargetObject.GetComponentInChildren<Animator>();
        }
        
        if (m_Animator != null)
        {
            // An existing override controller is reused so its other overrides stay; otherwise a
            // new one wraps the current controller.
            m_OverrideController = m_Animator.runtimeAnimatorController as AnimatorOverrideController;
            
            if(m_OverrideController == null)
                m_OverrideController = new AnimatorOverrideController(m_Animator.runtimeAnimatorController);
            
            m_Animator.runtimeAnimatorController = m_OverrideController;
            m_OverrideController["CustomAnimation"] = m_AnimationClip;

            m_Animator.SetTrigger("CustomAnimation");
            m_Animator.SetBool("LoopAnimation",m_AnimationClip.isLooping);
            // Looping clips return true here, so the task finishes while the animation goes on;
            // only one-shot clips wait in OnUpdate.
            return m_AnimationClip.isLooping;
        }

        // With no Animator on the object or its children the task also ends here, so OnUpdate
        // never runs with a null m_Animator.
        return true;
    }

    public override bool OnUpdate()
    {
        // The task ends once layer 0 has entered the state named "Animation" and left it again.
        bool playing = m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Animation");
        m_Entered |= playing;
        return m_Entered && playing == false;
    }

    public override void OnFinish()
    {
    }

    public override void OnSkip()
    {
        
    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        if (m_TargetObject != null)
        {
            saveObject["target"] = m_TargetObject.name;
        }

        if (m_AnimationClip != null)
        {
            // Saving registers the clip with the helper, and LoadFromJSON later asks the helper
            // for the clip by this name.
            TaskAnimationHelper.GetTaskAnimationHelper().AddAnimationClip(m_AnimationClip);
            saveObject["clip"] = m_AnimationClip.name;
        }
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        if (loadObject["target"].IsString)
        {
            m_TargetObject = GameObject.Find(loadObject["target"]);
        }
        
        if (loadObject["clip"].IsString)
        {
            m_AnimationClip = TaskAnimationHelper.GetTaskAnimationHelper().GetAnimationClip(loadObject["clip"]);
        }
    }

    public override void OnPreviewStart()
    {
        OnStart();
    }
}
