/*
 * Shows a customer's mood as up to five hearts. LinkCustomer creates the hearts once, and Update
 * then shows as many as the mood's whole value, keeps them centred and partly fills the last one
 * with the mood fraction.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoodIndicator : MonoBehaviour {

    Customer m_Customer;
    List<MoodIndicatorHeart> m_Hearts = new List<MoodIndicatorHeart>();

    public void Update () {
        if(!m_Customer || m_Hearts.Count == 0)
        {
            return;
        }

        //Set the fill state for the hearts depending on the mood
        for(int i = 0; i < 5; i++)
        {
            bool isActive = m_Customer.GetMood() >= i + 1;
            m_Hearts[i].gameObject.SetActive(isActive);

            if(isActive)
            {
                //Set the position for the heart's container
                m_Hearts[i].transform.localPosition = new Vector3(-5 * m_Customer.GetMood() + (10 * i), 0, 0);

                if(i == m_Customer.GetMood() - 1)
                {
                    m_Hearts[i].SetFraction(m_Customer.GetMoodFraction());
                }
                else if(i < m_Customer.GetMood() - 1)
                {
                    m_Hearts[i].SetFraction(1);
                }
            }
        }
	}

    public void LinkCustomer(Customer customer)
    {
        m_Customer = customer;

        //Instantiate the hearts if they haven't been yet
        if(m_Hearts.Count == 0)
        {
            var h = Resources.Load<GameObject>("UI/MoodIndicatorHeart");

            for(int i = 0; i < 5; i++)
            {
                var hg = Instantiate(h, transform);
                hg.transform.localPosition = new Vector3(-25 + 10 * i, 0, 0);
                var hmi = hg.GetComponent<MoodIndicatorHeart>();

                m_Hearts.Add(hmi);
            }
        }
    }
}
