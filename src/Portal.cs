/*
 * Holds a from/to position pair and a flag, either marking both positions unavailable or copying
 * another portal's three fields.
 */
using UnityEngine;

public class Portal
{
    public Position from;
    public Position to;
    public int flag;
    public Portal()
    {
        from.MakeItUnAvailable();
        to.MakeItUnAvailable();
    }
    public Portal(Portal p)
    {
        from = p.from;
        to = p.to;
        flag = p.flag;
    }
}
