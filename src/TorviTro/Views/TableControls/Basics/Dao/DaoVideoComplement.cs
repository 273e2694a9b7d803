/*
 * Describes the video result table to DaoBase: a single lazily built instance returns the table
 * name, recordDate as the date column, and null for keyword and order columns; unlike the sibling
 * table classes, it is public.
 */
using CalraNor.Database.Bean;
using CalraNor.Database.Dao;
using System;

namespace TorviTro.Views.TableControls.Basics.Dao
{
    public class DaoVideoComplement : DaoBase
    {

        /// <summary>
        /// Some constants differ from their column names: COLUMN_SUCCESS maps to result and
        /// COLUMN_CP_FLAG to cpFlag, and the barcode column here is spelled barCode, unlike barcode
        /// in the packet-on table.
        /// </summary>
        public const string DATABASE_TABLE_NAME = "tt_zenlalin_video_result";

        /** 条码 */
        public const string COLUMN_BARCODE = "barCode";

        /** 格口号 */
        public const string COLUMN_SLOTS = "slots";

        /** 月台编号 */
        public const string COLUMN_PLAT_ID = "platId";

        /** 影像补录状态 */
        public const string COLUMN_SUCCESS = "result";

        /** 车牌 */
        public const string COLUMN_CAR_ID = "carId";

        /** 操作员工号 */
        public const string COLUMN_CP_FLAG = "cpFlag";

        /** 时间 */
        public const string COLUMN_RECORD_DATE = "recordDate";



        private static DaoVideoComplement instance;

        /// <summary>
        /// Created on the first read and reused afterwards, so all callers share one instance.
        /// </summary>
        public static DaoVideoComplement Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DaoVideoComplement();
                }
                return DaoVideoComplement.instance;
            }
        }

        public override string GetTableName()
        {
            return DATABASE_TABLE_NAME;
        }

        public override string[] GetDateColumn()
        {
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
