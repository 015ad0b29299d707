using System.Text;

/// <summary>
/// Builds the panel texts and tips. Num and PlusNum format through MyUtils.Num.
/// </summary>
public class MyStringBuilder
{
    private readonly StringBuilder builder = new StringBuilder();

    public MyStringBuilder Append(string s)
    {
        builder.Append(s);
        return this;
    }

    public MyStringBuilder Append(int n)
    {
        builder.Append(n);
        return this;
    }

    public MyStringBuilder Num(int n)
    {
        return Append(MyUtils.Num(n));
    }

    /// <summary>
    /// Zero and positive numbers get a plus sign, negative ones keep their minus.
    /// </summary>
    public MyStringBuilder PlusNum(int n)
    {
        return n < 0 ? Num(n) : Plus(MyUtils.Num(n));
    }

    public MyStringBuilder Plus(string s)
    {
        return Append("+").Append(s);
    }

    public MyStringBuilder AppendSpace()
    {
        return Append(" ");
    }

    public MyStringBuilder AppendSpace2()
    {
        return Append("  ");
    }

    public override string ToString()
    {
        return builder.ToString();
    }
}
