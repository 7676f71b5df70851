/*
 * Holds six extra positive big-number values alongside the two keys of its KeyPair base, and gives
 * value equality over all eight. The constructor rejects a null or non-positive value for any of
 * the six before storing it; the two keys go to the base unchecked here.
 * SignatureEngine.ProcessBlock reads B, base point X and Y, order and cofactor as moduli,
 * exponents and a multiplier when its key is of this type.
 */
using System;

internal sealed class CurveParameters : KeyPair
{
    private readonly BigNumber mCoefficientA;
    private readonly BigNumber mCoefficientB;
    private readonly BigNumber mBasePointX;
    private readonly BigNumber mBasePointY;
    private readonly BigNumber mOrder;
    private readonly BigNumber mCofactor;

    public CurveParameters(
        BigNumber leftKey,
        BigNumber coefficientA,
        BigNumber rightKey,
        BigNumber coefficientB,
        BigNumber basePointX,
        BigNumber basePointY,
        BigNumber order,
        BigNumber cofactor)
        : base(true, leftKey, rightKey)
    {
        // Checks run in parameter order, so the first bad value decides which exception is thrown.
        // Fields are assigned only after all six pass.
        ValidateValue(coefficientA, StringTable.GetString(-260427058), StringTable.GetString(-260426990));
        ValidateValue(coefficientB, StringTable.GetString(-260427023), StringTable.GetString(-260427031));
        ValidateValue(basePointX, StringTable.GetString(-260427109), StringTable.GetString(-260427117));
        ValidateValue(basePointY, StringTable.GetString(-260427123), StringTable.GetString(-260427132));
        ValidateValue(order, StringTable.GetString(-260427083), StringTable.GetString(-260427092));
        ValidateValue(cofactor, StringTable.GetString(-260427171), StringTable.GetString(-260427190));
        this.mCoefficientA = coefficientA;
        this.mCoefficientB = coefficientB;
        this.mBasePointX = basePointX;
        this.mBasePointY = basePointY;
        this.mOrder = order;
        this.mCofactor = cofactor;
    }

    public BigNumber GetCoefficientA()
    {
        return this.mCoefficientA;
    }

    public BigNumber GetCoefficientB()
    {
        return this.mCoefficientB;
    }

    public BigNumber GetBasePointX()
    {
        return this.mBasePointX;
    }

    public BigNumber GetBasePointY()
    {
        return this.mBasePointY;
    }

    public BigNumber GetOrder()
    {
        return this.mOrder;
    }

    public BigNumber GetCofactor()
    {
        return this.mCofactor;
    }

    public override bool Equals(object obj)
    {
        if (obj == this)
            return true;

        var other = obj as CurveParameters;

        if (other == null)
            return false;

        // Compares through the getters of other, so both keys and all six values must match by
        // BigNumber.Equals.
        return other.GetBasePointY().Equals(this.mBasePointY)
               && other.GetOrder().Equals(this.mOrder)
               && other.GetRightKey().Equals(this.GetRightKey())
               && other.GetLeftKey().Equals(this.GetLeftKey())
               && other.GetCoefficientB().Equals(this.mCoefficientB)
               && other.GetBasePointX().Equals(this.mBasePointX)
               && other.GetCoefficientA().Equals(this.mCoefficientA)
               && other.GetCofactor().Equals(this.mCofactor);
    }

    public override int GetHashCode()
    {
        // XORs all eight hash codes, using the same members as Equals so that equal instances hash
        // alike.
        return this.GetBasePointY().GetHashCode() ^ this.GetOrder().GetHashCode() ^ this.GetRightKey().GetHashCode()
               ^ this.GetLeftKey().GetHashCode() ^ this.GetCoefficientB().GetHashCode() ^ this.GetBasePointX().GetHashCode()
               ^ this.GetCoefficientA().GetHashCode() ^ this.GetCofactor().GetHashCode();
    }

    private static void ValidateValue(BigNumber value, string name, string description)
    {
        if (value == null)
            throw new ArgumentNullException(name);
        // A sign of zero or below rejects zero as well as negatives. The message appends
        // description to a prefix and names the parameter.
        if (value.GetSign() <= 0)
            throw new ArgumentException(StringTable.GetString(-260427139) + description, name);
    }
}
