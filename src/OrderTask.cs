/*
 * Runs one customer order: on start it generates the order, enables mood drop and shows an order
 * balloon whose clicks queue the customer's work, then waits until the order is null or empty.
 * Time until then feeds the quick-delivery bonus in OnFinish, which OnCancel also reaches;
 * OnFinish disables mood drop and destroys the balloon.
 */
using UnityEngine;

public class OrderTask : Task
{
    private Customer         m_Customer;
    private OrderBalloon     m_OrderBalloon;
    private float            m_DeliverTime;

    public OrderTask()
    {
    }

    public OrderTask(Customer customer)
    {
        m_Customer = customer;
    }

    public OrderBalloon GetOrderBalloon()
    {
        return m_OrderBalloon;
    }

    public override bool OnStart()
    {
        m_Customer.GenerateOrder();
        m_Customer.SetMoodDropEnabled(true);
        m_OrderBalloon = Level.Current.CreateNewOrderBalloon();
        m_OrderBalloon.SetTarget(m_Customer.transform, m_Customer.OverheadOffset);
        m_OrderBalloon.ShowMoodIndicator();
        m_OrderBalloon.AddProducts(m_Customer.Order);
        // Clicks on the balloon are routed to the customer's QueueWork.
        m_OrderBalloon.OnClick += m_Customer.QueueWork;
        Game.Current.ShowTutorial("first_customer");
        return false;
    }

    public override bool OnUpdate()
    {
        m_DeliverTime += Time.deltaTime;

        return m_Customer.Order == null || m_Customer.Order.Count == 0;
    }

    public override void OnFinish()
    {
        // Delivery within 10 seconds of the start gives the quick bonus; a cancel reaches this
        // check with the order still open and gets none.
        if (m_DeliverTime < 10 && !m_Customer.HasOrder())
        {
            Level.LevelStats.AddScoreWithFloater("Quick!",Level.LevelStats.QuickScore,2,m_Customer.GetOverheadPosition());
            Player.Current.QuestTrigger(QuestTrigger.QuickBonus,1);
        }
        m_Customer.SetMoodDropEnabled(false);
        Object.Destroy(m_OrderBalloon.gameObject);
    }

    public override void OnCancel()
    {
        OnFinish();
    }
}
