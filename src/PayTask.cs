/*
 * Handles a customer's checkout: while unpaid items remain, it enables mood drop and opens a pay
 * balloon linked to that customer, and it finishes once none are left.
 */
using UnityEngine;

public class PayTask : Task {
    private Customer m_Customer;
    private PayBalloon m_Balloon;

    public PayTask() {
    }

    public PayTask(Customer customer) {
        m_Customer = customer;
    }

    public override bool OnStart() {
        if (m_Customer.UnpaidItems.Count > 0) {
            m_Customer.SetMoodDropEnabled(true);
            if (!m_Balloon) {
                m_Balloon = Level.Current.CreateNewBalloon("UI/PayBalloon").GetComponent<PayBalloon>();
                m_Balloon.SetTarget(m_Customer.transform, m_Customer.OverheadOffset);
                m_Balloon.LinkCustomer(m_Customer);
                m_Balloon.Open();
            }
            Game.Current.ShowTutorial("first_checkout");
            return false;
        } 
        // With no unpaid items the task finishes at once, without a balloon or tutorial.
        return true;
    }

    public override bool OnUpdate()
    {
        return m_Customer.UnpaidItems.Count == 0;
    }

    public override void OnFinish() {
        m_Customer.SetMoodDropEnabled(false);
        if (m_Balloon)
            Object.Destroy(m_Balloon.gameObject);
    }

    public override void OnCancel() {
        OnFinish();
    }
}
