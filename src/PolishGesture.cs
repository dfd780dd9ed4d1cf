using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Rub-to-clean gesture: dragging the pointer across this object's collider lowers the dirt level
/// by the distance travelled in world units, and the gesture completes when the dirt reaches zero.
/// </summary>
public class PolishGesture : Gesture {

    public GameObject IndicatorPrefab;
    public string IndicatorText;
    public Vector3 IndicatorOffset;
    public float IndicatorShowDelay;
    public GameObject DirtyMaterialObject;
    public ParticleSystem Sparticles;
    /// <summary>
    /// Total rubbing distance needed to go from fully dirty to clean; it is also the divisor in
    /// SetDirtyLevel, so it must be above zero.
    /// </summary>
    public float PolishAmount;

    /// <summary>
    /// Stays 1 unless Start reads the particle system's own constant rate, which then becomes the
    /// rate shown at full cleanliness.
    /// </summary>
    private float m_MaxSparticleEmissionRate = 1;

    private float m_Dirtyness;
    private float m_DirtyFraction;
    private bool m_Polishing;
    private Collider m_PolishCollider;
    private Vector3 m_PreviousPolishPosition;
    private Renderer m_DirtyObjectRenderer;
    private AudioSource m_AudioSource;
    private ParticleSystem.EmissionModule m_EmissionModule;
    private GameObject m_Indicator;
    private Transform m_IndicatorFill;

    // Use this for initialization
    void Start () {
        m_PolishCollider = GetComponent<Collider>();
        m_AudioSource = GetComponent<AudioSource>();

        //Initialize the material object if there is one and fetch it's renderer
        if(DirtyMaterialObject)
        {
            m_DirtyObjectRenderer = DirtyMaterialObject.GetComponent<Renderer>();
        }

        //Initialize particles if there are any and remember the default eimission count
        if(Sparticles)
        {
            m_EmissionModule = Sparticles.emission;
            // Only the constant part of the rate is read, so a curve-based emission rate is not
            // kept here.
            m_MaxSparticleEmissionRate = m_EmissionModule.rateOverTime.constant;
        }   

        //Initialize the indicator
        if(IndicatorPrefab)
        {
            m_Indicator = Instantiate(IndicatorPrefab, GameUI.Current.StockIndicatorParent.transform);
            var t = m_Indicator.AddComponent<UIObjectTarget>();
            t.SetTarget(this.transform, IndicatorOffset);
            m_Indicator.GetComponentInChildren<Text>().text = IndicatorText;
            m_Indicator.SetActive(false);
            // The first child of the indicator prefab is assumed to be the fill image scaled by
            // SetDirtyLevel.
            m_IndicatorFill = m_Indicator.transform.GetChild(0);
        }	    
	}
	
	// Update is called once per frame
	void Update () {
		if(Active)
        {
            if (Input.GetMouseButton(0))
            {
                // Polishing is checked every frame while the button is held, whether or not the
                // pointer is on this object; CheckPolish decides.
                CheckPolish();
            }
            else
            {
                m_Polishing = false;
            }

            //Play the polishing sound only if polishing
            if(m_AudioSource)
            {
                if(m_Polishing)
                {
                    m_AudioSource.volume = 1f;
                }
                else
                {
                    // The clip keeps playing from StartGesture and is only muted, so rubbing again
                    // resumes it without restarting.
                    m_AudioSource.volume = 0;
                }
            }
        }
	}

    public override void StartGesture()
    {
        base.StartGesture();

        if (m_AudioSource)
        {
            m_AudioSource.Play();
        }

        if (Sparticles)
        {
            Sparticles.Play();
        }

        if (m_Indicator)
        {
            m_Indicator.SetActive(true);
            // Both start at zero scale so the indicator pops in empty and then bounces to full
            // size after the delay.
            m_IndicatorFill.localScale = new Vector3();
            m_Indicator.transform.localScale = new Vector3();
            m_Indicator.transform.DOScale(1, 0.5f).SetDelay(IndicatorShowDelay).SetEase(Ease.OutBounce);
        }
    }

    public override void ResetGesture()
    {
        base.ResetGesture();

        // Resetting makes the object fully dirty again, which also restores the indicator fill and
        // dirt shader to their dirty state.
        SetDirtyLevel(PolishAmount);

        if (m_AudioSource)
        {
            m_AudioSource.Stop();
        }

        if (Sparticles)
        {
            Sparticles.Stop();
        }
    }

    public override void Complete()
    {
        base.Complete();

        if (m_AudioSource)
        {
            m_AudioSource.Stop();
        }

        if (Sparticles)
        {
            Sparticles.Stop();
        }

        if (m_Indicator)
        {
            m_Indicator.SetActive(false);
        }
    }

    void CheckPolish()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit))
        {
            //We're polishing the right object
            if(hit.collider == m_PolishCollider)
            {
                //Set the start polish position if it's the first time we're polishing
                if(!m_Polishing)
                {
                    // The first hit only records a start point, so touching down removes no dirt
                    // and a jump from elsewhere onto the object does not count as rubbing.
                    m_PreviousPolishPosition = hit.point;
                    m_Polishing = true;
                }
                //We're already polishin so change the dirt amount by the distance between the previous and this position
                else
                {
                    float d = Vector3.Distance(m_PreviousPolishPosition, hit.point);
                    // For example, with PolishAmount 5, five world units of rubbing clean the
                    // object; SetDirtyLevel clamps below zero.
                    SetDirtyLevel(m_Dirtyness - d);
                    m_PreviousPolishPosition = hit.point;
                }
            }
            else
            {
                // Leaving the object breaks the stroke, so re-entering starts a new one instead of
                // counting the gap.
                m_Polishing = false;
            }
        }
        else
        {
            m_Polishing = false;
        }
    }

    private void SetDirtyLevel(float dirtyness)
    {
        // Keeps the dirt between 0 and PolishAmount, so overshooting the last stroke still reaches
        // exactly zero and completes.
        m_Dirtyness = Mathf.Clamp(dirtyness, 0, PolishAmount);
        // Fraction from 0 (clean) to 1 (dirty); with PolishAmount 4 and dirt 1 it is 0.25, giving
        // a clean fraction of 0.75.
        m_DirtyFraction = (1.0f / PolishAmount) * m_Dirtyness;
        float cleanFraction = (1 - m_DirtyFraction);

        //If we have an indicator the set the scale of the fill image
        if (m_IndicatorFill)
        {
            m_IndicatorFill.localScale = new Vector3(cleanFraction, cleanFraction, cleanFraction);
        }

        //If we have a dirty object set the shader property so that the dirt decreases
        if (m_DirtyObjectRenderer)
        {
            // Accessing material makes a per-renderer copy, so only this object's dirt changes.
            m_DirtyObjectRenderer.material.SetFloat("_Dirtyness", m_DirtyFraction);
        }

        //If there are any particles also adjust their emission based on the cleanliness
        if (Sparticles)
        {
            // Sparkles grow as the object gets cleaner, reaching the original rate once fully
            // clean.
            m_EmissionModule.rateOverTime = m_MaxSparticleEmissionRate * cleanFraction;
        }

        // The Completed check stops repeated zero-dirt strokes from calling Complete again.
        if(Active && !Completed && m_Dirtyness == 0)
        {
            Complete();
        }
    }
}
