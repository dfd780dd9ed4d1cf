/*
 * A balloon whose icon follows a linked customer's mood. Each frame in which the mood has changed,
 * it shows the sprite at index mood minus one, clamped to the array bounds. For example, mood 1
 * picks sprite 0, and a mood beyond the array picks the last sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PayBalloon : Balloon
{
    public Image PayIcon;
    public Sprite[] PaySprites;
    private Customer m_Customer;
    private int m_CurrentMood = -1;

    public override void Update()
    {
        base.Update();

        if (m_Customer && m_CurrentMood != m_Customer.GetMood())
        {
            int desiredIndex = Mathf.Clamp(m_Customer.GetMood() - 1, 0, PaySprites.Length - 1);
            PayIcon.sprite = PaySprites[desiredIndex];
            m_CurrentMood = m_Customer.GetMood();
        }
    }

    public void LinkCustomer(Customer customer)
    {
        m_Customer = customer;
    }
}
