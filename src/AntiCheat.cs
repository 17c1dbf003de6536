/*
 * Stores an int together with two check values taken from it, its bitwise complement and a masked
 * copy. When either check no longer matches the stored value, RealValue returns m_default +
 * m_offset instead of the value.
 */
using System.Collections;

public class AntiCheat
{
	int m_checkValue; 
	int m_value;
	int m_checkValue1;
	int m_offset;
	int m_default;
    public AntiCheat(int defaultValue)
    {
		m_default = defaultValue;
        RealValue = m_default;
		m_offset = 0;
    }

	public AntiCheat(int defaultValue, int offset)
    {
		m_default = defaultValue;
        RealValue = m_default;
		m_offset = offset;
    }
	
	public ArrayList toList()
    {
        return new ArrayList { m_checkValue, m_value, m_checkValue1, m_default, m_offset };
    }

	public void fromArrayList(ArrayList l)
    {
        // Only slots 1, 3 and 4 are read. The check values are recomputed from slot 1 rather than
        // restored from slots 0 and 2.
        m_value = (int)l[1];
        m_checkValue = ~m_value;
        m_checkValue1 = m_value & 0x12345678;
        m_default = (int)l[ 3];
        m_offset = (int)l[ 4];
    }
	
	public int RealValue
	{
		get
		{
			if(~m_checkValue != m_value)
				return m_default + m_offset; 
			if(m_checkValue1 != (m_value & 0x12345678))
				return m_default + m_offset;
			
			return m_value;
		}
		set
		{
			m_value = value;
			m_checkValue = ~m_value;
			m_checkValue1 = m_value & 0x12345678;
		}
	}
}
