using System;

/// <summary>
/// Provides utilities to convert values between types.
/// </summary>
internal static class BinaryConverter
{
  #region Methods

  /// <summary>
  /// Converts an enum into a binary string.
  /// Example: Direction.LeftToRight -> "0"
  /// </summary>
  /// <param name="enumValue">The enum value.</param>
  /// <param name="maxNumOfBits">The max number of bits for the enum.  For instance, if the Direction enum has six values, then this parameter would be 3.</param>
  public static String EnumToBinaryString(Enum enumValue, Int32 maxNumOfBits)
  {
    // The result is at least maxNumOfBits characters long. PadLeft never truncates, so a value
    // needing more bits yields a longer string. Example: 5 with 3 bits gives "101", and 9 with 3
    // bits gives "1001".
    return System.Convert.ToString(System.Convert.ToInt32(enumValue), 2).PadLeft(maxNumOfBits, '0');
  }

  /// <summary>
  /// Converts a binary string into an enum.
  /// </summary>
  /// <param name="enumType">The enum type.</param>
  /// <param name="binaryValue">The binary value.</param>
  public static Enum BinaryStringToEnum(Type enumType, String binaryValue)
  {
    // Parsing as a byte caps the value at 8 bits. A string above "11111111" throws
    // OverflowException, so enums stored this way must stay within 0..255.
    Byte value = System.Convert.ToByte(binaryValue, 2);
    return (Enum)Enum.ToObject(enumType, value);
  }

  /// <summary>
  /// Converts a <see cref="Byte"/> to a binary string.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="maxNumOfBits">The max number of bits to represent this <paramref name="value"/></param>
  public static String ByteToBinaryString(Byte value, Int32 maxNumOfBits)
  {
    return System.Convert.ToString(value, 2).PadLeft(maxNumOfBits, '0');
  }

  /// <summary>
  /// Converts a binary string to a <see cref="Byte"/>.
  /// </summary>
  /// <param name="value">The value.</param>
  public static Byte BinaryStringToByte(String value)
  {
    return System.Convert.ToByte(value, 2);
  }

  /// <summary>
  /// Converts an <see cref="Int32"/> to a binary string.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="maxNumOfBits">The max number of bits to represent this <paramref name="value"/></param>
  public static String IntToBinaryString(Int32 value, Int32 maxNumOfBits)
  {
    // A negative value is written as its 32-bit two's-complement form, for example -1 as 32 ones,
    // whatever maxNumOfBits is.
    return System.Convert.ToString(value, 2).PadLeft(maxNumOfBits, '0');
  }

  /// <summary>
  /// Converts an <see cref="UInt32"/> to a binary string.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="maxNumOfBits">The max number of bits to represent this <paramref name="value"/></param>
  public static String UIntToBinaryString(UInt32 value, Int32 maxNumOfBits)
  {
    return System.Convert.ToString(value, 2).PadLeft(maxNumOfBits, '0');
  }

  /// <summary>
  /// Converts a binary string to an <see cref="Int32"/>.
  /// </summary>
  /// <param name="value">The value.</param>
  public static Int32 BinaryStringToInt(String value)
  {
    return System.Convert.ToInt32(value, 2);
  }

  /// <summary>
  /// Converts a binary string to an <see cref="UInt32"/>.
  /// </summary>
  /// <param name="value">The value.</param>
  public static UInt32 BinaryStringToUInt(String value)
  {
    return System.Convert.ToUInt32(value, 2);
  }

  /// <summary>
  /// Converts a <see cref="DateTime"/> to a binary string.  The binary string is the offset between the date and a 
  /// specified <paramref name="baseDate"/>.  The offset is in days.
  /// </summary>
  /// <param name="target">The target DateTime.</param>
  /// <param name="maxNumOfBits">The maximum number of bits to represent the <paramref name="target"/> value.</param>
  /// <param name="targetNumOfBits">The number of bits that limits the largest offset.</param>
  /// <param name="baseDate">The base date.</param>
  public static String DateToBinaryDays(DateTime target, Int32 maxNumOfBits, Int32 targetNumOfBits, DateTime baseDate)
  {
    // The offset counts from baseDate. For example, a target three days after the base with
    // maxNumOfBits 5 gives "00011".
    TimeSpan timeSpan = target - baseDate;
    // The cast truncates toward zero, so part days are dropped. Both 2.9 and -0.9 days become 2
    // and 0.
    Int32 days = (Int32)timeSpan.TotalDays;

    // Clamp the offset to 0..2^targetNumOfBits - 1 so it fits the field. With 10 bits, anything
    // later than 1023 days stores 1023, and dates before baseDate store 0.
    if (days < 0) days = 0;
    else if (days > (Int32)Math.Pow(2, targetNumOfBits) - 1) days = (Int32)Math.Pow(2, targetNumOfBits) - 1;

    return System.Convert.ToString(days, 2).PadLeft(maxNumOfBits, '0');
  }

  /// <summary>
  /// Converts a binary string into a <see cref="DateTime"/>.
  /// </summary>
  /// <param name="target">The target.</param>
  /// <param name="baseDate">The base date.</param>
  public static DateTime BinaryDaysToDate(String target, DateTime baseDate)
  {
    // The result takes its time of day from baseDate. A clamped date decodes to the clamp limit,
    // not to the original date.
    Int32 val = System.Convert.ToInt32(target, 2);
    return baseDate.AddDays(val);
  }

  #endregion
}
