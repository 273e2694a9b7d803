/*
 * Maps the packet-off table for the shared DaoBase code, naming its columns as constants and
 * giving one lazily created instance. Only recordDate is reported as a date column, so
 * droppedTimeStamp is handled like any other column. Keyword and order columns come back as null.
 */
using CalraNor.Database.Dao;

namespace LorleDex.Views.TableControls.Basics.Dao
{
    /// <summary>
    /// Table access for parcels dropped into chutes. Each constant is a column name in
    /// tt_zenlalin_packet_off.
    /// </summary>
    class DaoPacketOff : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_packet_off";

        public const string COLUMN_BARCODE = "barcode";
        public const string COLUMN_CAR_ID = "carId";
        public const string COLUMN_PLAT_ID = "platId";
        public const string COLUMN_PLAT_MODE = "platMode";
        public const string COLUMN_DESTINATION_CODE = "destinationCode";
        public const string COLUMN_DROPPED_SLOT = "droppedSlot";
        public const string COLUMN_OBR_NUMBER = "obrNumber";
        public const string COLUMN_TURN_NUMBER = "turnNumber";
        public const string COLUMN_PLC_ID = "plcId";
        public const string COLUMN_DROPPED_TIME_STAMP = "droppedTimeStamp";
        public const string COLUMN_DROPPED_ERROR_CODE = "droppedErrorCode";
        public const string COLUMN_PLC_DEFLECTION = "plcDeflection"; 
        public const string COLUMN_BIND_UUID = "bindUUID";
        public const string COLUMN_INTERCEPT_FLAG = "interceptFlag";
        public const string COLUMN_RECORD_DATE = "recordDate";
        public const string COLUMN_LOGICSLOT = "logicSlot";
        public const string COLUMN_SLOT_SOURCE = "slotSource";
        /// <summary>
        /// Backing field for Instance; it is set on the first read and then kept.
        /// </summary>
        private static DaoPacketOff instance;

        public static DaoPacketOff Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoPacketOff();
                }
                return instance;
            }
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        /// <summary>
        /// Returns a fresh single-entry array on each call; any other time column must be added
        /// here for DaoBase to treat it as a date.
        /// </summary>
        public override string[] GetDateColumn()
        {
            return new string[] { COLUMN_RECORD_DATE };
        }

        /// <summary>
        /// Null means this table declares no keyword columns; the same holds for order columns
        /// below.
        /// </summary>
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
