using System;

/// <summary>
/// Holds two positive numbers of a key.
/// </summary>
internal class KeyPair : BoolValueHolder
{
    #region Fields

    private readonly BigNumber left;
    private readonly BigNumber right;

    #endregion

    #region Constructors

    public KeyPair(bool value, BigNumber left, BigNumber right)
        : base(value)
    {
        if (left == null)
        {
            throw new ArgumentNullException(StringTable.od(-260426912));
        }

        if (right == null)
        {
            throw new ArgumentNullException(StringTable.od(-260426990));
        }

        if (left.wj() <= 0)
        {
            throw new ArgumentException(StringTable.od(-260427005), StringTable.od(-260426912));
        }

        if (right.wj() <= 0)
        {
            throw new ArgumentException(StringTable.od(-260426963), StringTable.od(-260426990));
        }

        this.left = left;
        this.right = right;
    }

    #endregion

    #region Public Methods

    public BigNumber GetLeftKey()
    {
        return left;
    }

    public BigNumber GetRightKey()
    {
        return right;
    }

    public override bool Equals(object obj)
    {
        KeyPair other = obj as KeyPair;
        if (other == null)
        {
            return false;
        }

        return other.GetValue() == GetValue() && other.GetLeftKey().Equals(left) && other.GetRightKey().Equals(right);
    }

    public override int GetHashCode()
    {
        return left.GetHashCode() ^ right.GetHashCode() ^ GetValue().GetHashCode();
    }

    #endregion
}
