/*
 * Describes the machine status table to DaoBase: one shared instance supplies the table name,
 * recordDate as its only date column, and null for both keyword and order columns.
 */
using System;
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;

namespace TorviTro.Views.TableControls.Basics.Dao
{
    class DaoMachineInfo : DaoBase
    {
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_machine_status";

        /** 网段 **/
        public const string COLUMN_IP = "machineIp";
        /** 名称 ***/
        public const string COLUMN_NAME = "machineName";
        /** 状态 ***/
        public const string COLUMN_STATUS = "machineStatus";
        /** 时间 */
        public const string COLUMN_RECORD_DATE = "recordDate";

        private static DaoMachineInfo instance;
        /// <summary>
        /// Built on the first read and returned on every later read, so all callers share the same
        /// object.
        /// </summary>
        public static DaoMachineInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoMachineInfo();
                }
                return DaoMachineInfo.instance;
            }
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override string[] GetDateColumn()
        {
            // A new array is made on each call, so a caller that changes it cannot alter what
            // later calls see.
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
