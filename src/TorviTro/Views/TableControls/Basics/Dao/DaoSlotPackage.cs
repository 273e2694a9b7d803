/*
 * Describes the slot package table to DaoBase: a lazily created shared instance names the table,
 * gives recordDate as the date column, and returns null for keyword and order columns.
 */
using System;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;

namespace TorviTro.Views.TableControls.Basics.Dao
{
    class DaoSlotPackage : DaoBase
    {
        /// <summary>
        /// COLUMN_SLOT_PACKET names the packageNum column, which holds the package count, while
        /// COLUMN_SLOT_PACKETCODE names packCode; use the constants rather than inferring column
        /// names from their identifiers.
        /// </summary>
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_slot_pack";

        /** 格口号 */
        public const string COLUMN_SLOT_ID = "slotId";
        /** 集包数 */
        public const string COLUMN_SLOT_PACKET = "packageNum";
        /** 集包号 */
        public const string COLUMN_SLOT_PACKETCODE = "packCode";
        /** 集包标志 */
        public const string COLUMN_SLOT_FLAG = "slotFlag";
        /** 时间 */
        public const string COLUMN_RECORD_DATE = "recordDate"; 

        private static DaoSlotPackage instance;
        public static DaoSlotPackage Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoSlotPackage();
                }
                return DaoSlotPackage.instance;
            }
        }


        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override string[] GetDateColumn()
        {
            // A fresh one-element array is returned on each call, so changes made by a caller do
            // not carry over.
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
