/*
 * Hidden mouse that pops up once, after a random delay of gameplay time, and can be clicked for a
 * score and money reward. While showing, its countdown runs only while the camera is on the main
 * location. When time runs out or the mouse is found, it slides down and Hide restores the hidden
 * state.
 */
using UnityEngine;
using DG.Tweening;

public class Mouse : MonoBehaviour
{
	public SpriteRenderer MouseImage;
	public AudioClip MouseFoundSound;
	public AudioClip VoiceSound;
	public int MinimumShowTime = 10;
	public int MaximumShowTime = 60;
	public int ShowTime = 5;

	private float m_ShowTime;
	private float m_ShowTimer;
	private float m_ShowingTimer;
	private bool m_Shown;
	private bool m_Showing;
	private bool m_Found;
	private AudioSource m_AudioSource;
	private Collider m_Collider;

	void Awake ()
	{
		MouseImage.gameObject.SetActive(false);
		m_AudioSource = GetComponent<AudioSource>();
		m_Collider = GetComponent<Collider>();
		m_Collider.enabled = false;
	}

	void Start ()
	{
		// The integer overload excludes the maximum, so with 10 and 60 the delay is 10 to 59
		// seconds.
		m_ShowTime = UnityEngine.Random.Range (MinimumShowTime, MaximumShowTime);
	}
	
	void Update ()
	{
		if(!m_Shown && Level.Current.IsInGameplay())
		{
			m_ShowTimer += Time.deltaTime;
			if(m_ShowTimer >= m_ShowTime)
			{
				Show(ShowTime);
			}
		}

		if(m_Showing && m_ShowingTimer > 0 && Level.Current.IsCameraOnMainLocation())
		{
			m_ShowingTimer -= Time.deltaTime;
			// The timer now stays at or below zero, so the hide sequence starts only once.
			if(m_ShowingTimer <= 0)
			{
				Sequence showSequence = DOTween.Sequence();
				showSequence.Append(MouseImage.transform.DOLocalMoveY(-0.5f, 0.5f)).AppendCallback(Hide);
			}
		}
	}

	void OnMouseUp()
	{
		// m_Found stays true, so a second click during the slide-down gives no extra reward.
		if(!m_Found && m_Showing)
		{
			m_Found = true;
			Player.Current.AddSeenTutorial("find_mouse");
			Level.LevelStats.AddScoreWithFloater("Mouse", Level.LevelStats.MouseScore, Level.LevelStats.MouseMoney, transform.position);
			Level.LevelStats.SetMouseFound(true);
			m_AudioSource.PlayOneShot(MouseFoundSound);
			Sequence showSequence = DOTween.Sequence();
			showSequence.Append(MouseImage.transform.DOLocalMoveY(-0.5f, 0.5f)).AppendCallback(Hide);
			Player.Current.QuestTrigger(QuestTrigger.FindMouse);
		}
	}

	public void Show(float time)
	{
		Game.Current.ShowTutorial("find_mouse");
		m_ShowingTimer = time;
		m_Showing = true;
		m_Shown = true;
		m_Collider.enabled = true;
		MouseImage.gameObject.SetActive(true);
		MouseImage.transform.localPosition = new Vector3(0f, -0.5f, 0f);
		m_AudioSource.Play();
		MouseImage.transform.DOLocalMoveY(0.33f, 0.5f);
	}

	void Hide()
	{
		// An unfound mouse plays its audio source again on exit; a found one plays the voice clip
		// instead, if one is set.
		if(!m_Found)
		{
			m_AudioSource.Play();
		}
		else if(VoiceSound)
		{
			Level.Current.GetMainAudioSource().PlayOneShot(VoiceSound);
		}
		MouseImage.gameObject.SetActive(false);
		m_Collider.enabled = false;
		m_Showing = false;
	}
}
