/*
 * Tracks a real amount and a separate shown amount. The shown amount can step toward the real one
 * without passing it, or be snapped to it with Sync.
 */
using UnityEngine;

public class DisplayInt
{
    private int m_RealValue;
    private int m_DisplayValue;

    public DisplayInt(int startValue)
    {
        m_RealValue = startValue;
        m_DisplayValue = startValue;
    }

    public void AddRealAndDisplay(int amount)
    {
        AddReal(amount);
        AddDisplay(amount);
    }

    public void AddReal(int amount)
    {
        m_RealValue += amount;
    }

    public void AddDisplay(int amount)
    {
        // cap max value to real amount
        m_DisplayValue = Mathf.Min(m_RealValue, m_DisplayValue + amount);
    }

    public void ReduceValues(int amount)
    {
        m_RealValue -= amount;
        m_DisplayValue -= amount;
    }

    public void Sync()
    {
        m_DisplayValue = m_RealValue;
    }


    public int GetRealValue()
    {
        return m_RealValue;
    }

    public int GetDisplayValue()
    {
        return m_DisplayValue;
    }
}
