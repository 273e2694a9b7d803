/*
 * Describes the packet-on table to DaoBase through one shared instance that reports the table
 * name, recordDate as its date column, and null for keyword and order columns.
 */
using System;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;

namespace TorviTro.Views.TableControls.Basics.Dao
{
    class DaoPacketOn : DaoBase
    {
        /// <summary>
        /// DaoPackOnByMonth reads the same table and declares the same column names, so a renamed
        /// column has to change in both classes.
        /// </summary>
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_packet_on";

        /** 条码 */
        public const string COLUMN_BARCODE = "barcode";
        /** 格口号 */
        public const string COLUMN_PLAT_ID = "platId";
        /** 月台分拣模式 */
        public const string COLUMN_PLAT_MODE = "platMode";
        /** 车牌 */
        public const string COLUMN_CAR_ID = "carId";
        /** 时间 */
        public const string COLUMN_RECORD_DATE = "recordDate";

        private static DaoPacketOn instance;
        /// <summary>
        /// Created lazily on the first access and reused for every later access.
        /// </summary>
        public static DaoPacketOn Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoPacketOn();
                }
                return DaoPacketOn.instance;
            }
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override string[] GetDateColumn()
        {
            // A fresh one-element array is returned per call, so callers cannot change what later
            // calls receive.
            return new String[] { COLUMN_RECORD_DATE };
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
