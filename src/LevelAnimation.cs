/*
 * Plays a level intro held in a PlayableDirector on this object or its children. While the intro
 * runs, the hero is hidden and the main camera's SwipeCamera is disabled. Start fills in unbound
 * timeline outputs from stored names. Update waits for the director to play past time 0 and treats
 * a later return to 0 as the end. At that end it restores the camera and hero and can destroy
 * itself; Finished reports this.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;

//To label animation as the level intro, animation must contain "LevelAnimation" script.
//The script will control when to start and end animation when the intro needs to be skipped.
public class LevelAnimation : MonoBehaviour {

    private PlayableDirector m_Director;
    private bool m_Started;
    private bool m_Finished;
    private SwipeCamera m_SwipeCam;

    [HideInInspector]
    public Object[] BindingKeys;
    [HideInInspector]
    public string[] BindingObjectNames;

    public bool RemoveWhenFinished = true;
    public bool HideHero = true;

    public void Awake()
    {
        m_Director = GetComponent<PlayableDirector>();
        if (!m_Director)
        {
            m_Director = GetComponentInChildren<PlayableDirector>();
            if (!m_Director)
            {
                Debug.LogError("Trying to create level animation without director!");
                Destroy(gameObject);
            }
        }
    }

    public void Start()
    {
        ResolveMissingBindings();
        if (HideHero && Hero.Current)
        {
            Hero.Current.gameObject.SetActive(false);
        }
        m_SwipeCam = Level.Current.MainCamera.GetComponent<SwipeCamera>();
        if (m_SwipeCam)
        {
            m_SwipeCam.enabled = false;
        }

    }

    public void ResolveMissingBindings()
    {
        // GetComponentInChildren also checks this object, so it finds the same director Awake
        // found on either level.
        var director = GetComponentInChildren<PlayableDirector>();
        if (director.playableAsset)
        {
            var timeline = (UnityEngine.Timeline.TimelineAsset)director.playableAsset;
            foreach (PlayableBinding asset in timeline.outputs)
            {
                Object bindingValue = director.GetGenericBinding(asset.sourceObject);
                int bindingIndex = -1;
                // BindingKeys and BindingObjectNames are parallel arrays, so the index found here
                // selects the stored object name for this output.
                for(int i=0;i< BindingKeys.Length; ++i)
                {
                    if(BindingKeys[i] == asset.sourceObject)
                    {
                        bindingIndex = i;
                        break;
                    }
                }
                // Only outputs with no binding and a non-empty stored name are filled, so existing
                // bindings are never overwritten.
                if (bindingValue == null && bindingIndex != -1 && BindingObjectNames[bindingIndex] != string.Empty)
                {
                    GameObject obj = GameObject.Find(BindingObjectNames[bindingIndex]);
                    if (obj)
                    {
                        // If the output declares a binding type, that component on the found
                        // object is bound and nothing happens if it is absent. Otherwise the
                        // GameObject itself is bound.
                        if(asset.sourceBindingType != null)
                        {
                            var component = obj.GetComponent(asset.sourceBindingType);
                            if (component)
                                director.SetGenericBinding(asset.sourceObject, component);
                        }
                        else
                        {
                            director.SetGenericBinding(asset.sourceObject, obj);
                        }

                    }
                }
            }

        }
    }

    public void Update()
    {
        // Requiring time above 0 keeps a director still waiting at time 0 from counting as started
        // and then instantly finished.
        if (!m_Started && m_Director.state == PlayState.Playing && m_Director.time > 0)
        {
            m_Started = true;
        }
        // After starting, time back at 0 marks the end. m_Finished makes the restore steps run
        // once.
        if (m_Started && !m_Finished && m_Director.time == 0)
        {
            m_Finished = true;
            if (m_SwipeCam)
            {
                m_SwipeCam.enabled = true;
            }
            if (HideHero && Hero.Current)
            {
                Hero.Current.gameObject.SetActive(true);
            }
            if (RemoveWhenFinished)
            {
                Destroy(gameObject);
            }
        } 
    }

    public bool Finished()
    {
        return m_Finished;
    }

}
