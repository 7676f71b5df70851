/*
 * Mutable holder of decoded license fields, with public read-only properties and internal setters
 * that LicenseSerializer.Deserialize fills. Derived properties compute expiry from CreateDate and
 * Duration, treat a negative Version value as old, and look up blacklisting lazily in
 * HashRegistry. A Duration of 127 marks a license that never expires.
 */
using System;
using System.Text;
using Lantevex.QuataTor.Common.Model.Licensing;

internal sealed class LicenseDetails : IAppLicenseDetails
{
    /// <summary>
    /// Null until IsBlacklisted is first read. The lookup result is then cached and is not reset by
    /// later SetLicenseName or SetLicenseCode calls.
    /// </summary>
    private Boolean? blacklisted;
    private Int32 quantity = 1;
    private Byte duration = 127;

    /// <summary>
    /// The defaults describe an empty license: None enums, quantity 1, created today (UTC date) and
    /// duration 127, the non-expiring value.
    /// </summary>
    internal LicenseDetails()
    {
        SetEdition(LicensedEdition.None);
        SetVersion(LicensedVersion.None);
        SetLicenseType(LicenseType.None);
        SetQuantity(1);
        SetCreateDate(DateTime.UtcNow.Date);
        SetDuration(127);
        SetIssuer(LicenseIssuer.None);
    }

    public String LicenseName { get; private set; }
    internal void SetLicenseName(String licenseName)
    {
        this.LicenseName = licenseName;
    }
    public String LicenseCode { get; private set; }
    internal void SetLicenseCode(String licenseCode)
    {
        this.LicenseCode = licenseCode;
    }
    public LicensedEdition Edition { get; private set; }
    internal void SetEdition(LicensedEdition edition)
    {
        this.Edition = edition;
    }
    public LicensedVersion Version { get; private set; }
    internal void SetVersion(LicensedVersion version)
    {
        this.Version = version;
    }
    public LicenseType LicenseType { get; private set; }
    internal void SetLicenseType(LicenseType licenseType)
    {
        this.LicenseType = licenseType;
    }
    public Int32 Quantity { get { return this.quantity; } }
    internal void SetQuantity(Int32 quantity)
    {
        // 0xFFF (4095) is the largest value that the 12-bit quantity field of the serialized code
        // can hold.
        const Int32 max = 0xFFF;
        if (this.quantity < 0 || this.quantity > max)
            throw new ArgumentOutOfRangeException(StringTable.GetString(-260426041), StringTable.GetString(-260425997));
        this.quantity = quantity;
    }
    public DateTime CreateDate { get; private set; }
    internal void SetCreateDate(DateTime createDate)
    {
        this.CreateDate = createDate;
    }
    public Byte Duration { get { return this.duration; } }
    internal void SetDuration(Byte duration)
    {
        // Duration fits the 7-bit serialized field, so 0x7F (127) is both the maximum and the
        // no-expiry marker.
        const Byte max = 0x7F;
        if (duration > max)
            throw new ArgumentOutOfRangeException(StringTable.GetString(-260426041), StringTable.GetString(-260426101));
        this.duration = duration;
    }
    public LicenseIssuer Issuer { get; private set; }
    internal void SetIssuer(LicenseIssuer issuer)
    {
        this.Issuer = issuer;
    }
    public Boolean IsExpired
    {
        get
        {
            if (this.duration < 127)
            {
                DateTime today = DateTime.UtcNow;
                today = today.Date;
                // Whole UTC days since creation must exceed duration. With duration 30, day 30
                // after creation is still valid and day 31 is expired.
                return ((Int32)today.Subtract(this.CreateDate.Date).TotalDays) > this.duration;
            }
            return false;
        }
    }
    public Boolean IsOld
    {
        get
        {
            // Casts the enum to its integer value, so only negative members count as old.
            return (Int32)this.Version < 0;
        }
    }
    public Boolean IsBlacklisted
    {
        get
        {
            if (!this.blacklisted.HasValue)
            {
                this.blacklisted = HashRegistry.IsRegistered(this.LicenseName, this.LicenseCode);
            }
            return this.blacklisted.Value;
        }
    }
    public Boolean CanUpgrade
    {
        get
        {
            // Upgrading needs an old version and a non-expiring duration of 127.
            return this.IsOld && this.duration == 127;
        }
    }
    public override String ToString()
    {
        StringBuilder sb = new StringBuilder();
        // Writes one formatted line per field; the last one (issuer) is appended without a
        // trailing newline.
        sb.AppendLine(String.Format(StringTable.GetString(-260426068), this.Edition));
        sb.AppendLine(String.Format(StringTable.GetString(-260426159), this.Version));
        sb.AppendLine(String.Format(StringTable.GetString(-260426170), this.LicenseType));
        sb.AppendLine(String.Format(StringTable.GetString(-260426129), this.quantity));
        sb.AppendLine(String.Format(StringTable.GetString(-260426221), this.CreateDate));
        sb.AppendLine(String.Format(StringTable.GetString(-260426235), this.duration));
        sb.Append(String.Format(StringTable.GetString(-260426199), this.Issuer));
        return sb.ToString();
    }
}
