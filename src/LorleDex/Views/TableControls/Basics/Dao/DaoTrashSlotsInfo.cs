/*
 * Describes the trash-slots table to DaoBase through one shared, lazily created instance, giving
 * its name and four column constants.
 */
using CalraNor.Database.Dao;

namespace LorleDex.Views.TableControls.Basics.Dao
{
    class DaoTrashSlotsInfo : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_trash_slots";

        /// <summary>
        /// The constant's name says slots, but the stored column is slotId.
        /// </summary>
        public const string COLUMN_SLOTS = "slotId";
        public const string COLUMN_TYPEID = "typeId";
        public const string COLUMN_TYPENAME = "typeName";
        public const string COLUMN_RECORD_DATE = "recordDate";

        private static DaoTrashSlotsInfo instance;

        public static DaoTrashSlotsInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoTrashSlotsInfo();
                }
                return instance;
            }
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        /// <summary>
        /// Returns an empty array rather than null: this table declares no date columns, while its
        /// keyword and order columns return null.
        /// </summary>
        public override string[] GetDateColumn()
        {
            return new string[] { };
        }

        public override string[] GetKeywordsColumn()
        {
            return null;
        }

        public override string[] GetOrderColumn()
        {
            return null;
        }
    }
}
