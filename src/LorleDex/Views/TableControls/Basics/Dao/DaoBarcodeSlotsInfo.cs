/*
 * Describes the scanned barcode-slots table to the DaoBase machinery through one shared instance.
 * It gives the table name, the column names as constants, and which columns hold dates. Keyword
 * and order columns are reported as null, not as empty arrays.
 */
using CalraNor.Database.Dao;

namespace LorleDex.Views.TableControls.Basics.Dao
{
    class DaoBarcodeSlotsInfo : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_scanned_info";

        public const string COLUMN_BARCODE = "barcode";
        public const string COLUMN_PLAT = "platId";
        public const string COLUMN_SLOTS_FLAG = "slotsFlag";
        public const string COLUMN_SLOTS = "slots";
        public const string COLUMN_RECV_SLOTS_DATE = "recvSlotsDate";
        public const string COLUMN_LOGIC_SLOT = "logicSlot";
        public const string COLUMN_BUSS_TYPE = "bussinessType";
        public const string COLUMN_RECORD_DATE = "recordDate";

        private static DaoBarcodeSlotsInfo instance;

        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one object.
        /// </summary>
        public static DaoBarcodeSlotsInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoBarcodeSlotsInfo();
                }
                return instance;
            }
        }

        /// <summary>
        /// Unlike the constants, these two are settable within the assembly and stay null until
        /// some code assigns them.
        /// </summary>
        public static string COLUMN_CAR_ID { get; internal set; }

        public static string COLUMN_PLAT_ID { get; internal set; }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        /// <summary>
        /// Builds a new array on each call, so no caller can change the array another caller holds.
        /// </summary>
        public override string[] GetDateColumn()
        {
            return new string[] { COLUMN_RECORD_DATE, COLUMN_RECV_SLOTS_DATE };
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
