/*
 * Eases one blend shape of a character's face from its current weight to a set amount over a
 * duration. It can optionally fade every other shape to zero along the way. OnStart finds the
 * Character on the target, looks up the expression's blend shape index and snapshots all current
 * weights. OnUpdate then interpolates from that snapshot through the ease curve, and OnSkip jumps
 * to the end state. Save and load carry the target by name, along with the expression, amount,
 * duration, reset flag and ease curve.
 */
using UnityEngine;
using SimpleJSON;

public class FaceExpressionTask : Task
{
	private GameObject m_Target;
    private Character m_Character;

    private float m_Timer;
    /// <summary>
    /// Stays -1 until OnStart or OnSkip finds the named shape; the mesh also returns -1 for an
    /// unknown name.
    /// </summary>
    private int m_BlendIndex = -1;
    private float m_BlendAmount;
    private float m_Duration = 0.5f;
    private bool m_ResetOtherShapes = false;
	/// <summary>
	/// Weights at start, one per blend shape, used as the fixed starting point of every
	/// interpolation step.
	/// </summary>
	private float[] m_OriginalBlendStates;
	private string m_Expression = string.Empty;

    private AnimationCurve m_EaseCurve = EaseCurve.GetEaseInOutCurve();

	public FaceExpressionTask()
	{
	}
	
	public FaceExpressionTask(GameObject target, string expression, float blendAmount, float duration = 0.5f, bool resetOtherShapes = false)
	{
		m_Target = target;
        m_Expression = expression;
		m_BlendAmount = blendAmount;
		m_Duration = duration;
		m_ResetOtherShapes = resetOtherShapes;
    }

	public override bool OnStart()
	{
		m_Character = m_Target ? m_Target.GetComponent<Character>() : null;

		if(m_Character && m_Character.Face != null)
		{
			m_BlendIndex = m_Character.Face.sharedMesh.GetBlendShapeIndex(m_Expression);

			// True is returned when the character, its face or the named shape is missing; false
			// is returned only once the index and snapshot that OnUpdate needs are ready.
			if(m_BlendIndex != -1)
			{
				m_OriginalBlendStates = new float[m_Character.Face.sharedMesh.blendShapeCount];

				for(var i = 0; i < m_Character.Face.sharedMesh.blendShapeCount; i++)
				{
					m_OriginalBlendStates[i] = m_Character.Face.GetBlendShapeWeight(i);
				}
				return false;
			}
		}

		return true;
	}

	public override bool OnUpdate()
	{      
        m_Timer += Time.deltaTime;
        m_Timer = Mathf.Min(m_Timer, m_Duration);

        // The timer is clamped to the duration, so the eased input stays within 0 to 1. A duration
        // of zero blends fully at once.
        float blendTime = m_EaseCurve.Evaluate(m_Duration > 0f ? (1f / m_Duration) * m_Timer : 1f);

		if(m_ResetOtherShapes)
		{
			for(var i = 0; i < m_Character.Face.sharedMesh.blendShapeCount; i++)
			{
				if(i == m_BlendIndex) continue;

				// Each other shape scales toward zero: a starting weight of 80 becomes 40 at
				// blendTime 0.5 and 0 at 1.
				float newAmount = m_OriginalBlendStates[i] - ((blendTime) * m_OriginalBlendStates[i]); 

				m_Character.Face.SetBlendShapeWeight(i, newAmount); 
				
			}
		}

		// Example: a start weight of 100 and an amount of 40 give a difference of 60. At blendTime
		// 0.5 the weight is 100 - 30 = 70, and at 1 it reaches 40.
		float originalAmount = m_OriginalBlendStates[m_BlendIndex] - m_BlendAmount;
		float newAmontToSet = m_OriginalBlendStates[m_BlendIndex] - (originalAmount * blendTime);
        m_Character.Face.SetBlendShapeWeight(m_BlendIndex, newAmontToSet);
        // Exact equality works because Mathf.Min clamped the timer to the duration.
        return (m_Timer == m_Duration);
	}

    public override void OnSkip()
    {
        if (m_ResetOtherShapes)
        {
            for (var i = 0; i < m_Character.Face.sharedMesh.blendShapeCount; i++)
            {
                // When resetting, every shape is zeroed, including the chosen one, which is then
                // set to the amount below.
                m_Character.Face.SetBlendShapeWeight(i, 0.0f);
            }
        }

        // The index is looked up again here rather than reusing the result from OnStart.
        m_BlendIndex = m_Character.Face.sharedMesh.GetBlendShapeIndex(m_Expression);
        if (m_BlendIndex != -1)
        {
            m_Character.Face.SetBlendShapeWeight(m_BlendIndex, m_BlendAmount);
        }
    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        if (m_Target)
        {
            saveObject.Add("target", new JSONString(m_Target.name));
        }
        saveObject.Add("expression", new JSONString(m_Expression));
        saveObject.Add("amount", new JSONNumber(m_BlendAmount));
        // The duration is stored under the key "speed", and LoadFromJSON reads it back from the
        // same key.
        saveObject.Add("speed", new JSONNumber(m_Duration));
        saveObject.Add("resetOthers", new JSONBool(m_ResetOtherShapes));
        saveObject.Add("ease", JSON.AnimationCurveToObject(m_EaseCurve));
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        if (loadObject["target"].IsString)
        {
            GameObject target = GameObject.Find(loadObject["target"]);
            if (target)
            {
                m_Target = target;
                // The Character is resolved only if the named object exists; otherwise the
                // previous target and character stay.
                m_Character = m_Target.GetComponent<Character>();
            }
        }
        m_Expression = loadObject["expression"];
        m_BlendAmount = loadObject["amount"];
        m_Duration = loadObject["speed"].AsFloat;
        m_ResetOtherShapes = loadObject["resetOthers"].AsBool;
        m_EaseCurve = JSON.ObjectToAnimationCurve(loadObject["ease"].AsObject);
    }
}
