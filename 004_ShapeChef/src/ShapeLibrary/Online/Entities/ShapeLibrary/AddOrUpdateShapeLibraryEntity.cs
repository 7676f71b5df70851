/*
 * Carries the shape library name plus the account name, email address and password sent when
 * creating or changing a library.
 */
namespace Lantevex.QuataTor.Data.ShapeLibrary.Online.Entities.ShapeLibrary
{
    public class AddOrUpdateShapeLibraryEntity : ShapeLibraryEntityBase
    {
        private string accountEmailAddress;
        private string accountName;
        private string accountPassword;

        /// <summary>
        /// All four properties start null, so only values a caller sets are carried.
        /// </summary>
        public AddOrUpdateShapeLibraryEntity()
        {
            Name = null;
            AccountName = null;
            AccountEmailAddress = null;
            AccountPassword = null;
        }

        public string AccountEmailAddress
        {
            get { return accountEmailAddress; }
            set { accountEmailAddress = value; }
        }

        public string AccountName
        {
            get { return accountName; }
            set { accountName = value; }
        }

        public string AccountPassword
        {
            get { return accountPassword; }
            set { accountPassword = value; }
        }
    }
}
