/*
 * Holds one package record as auto-properties with no logic. Times are DateTime values, while IDs,
 * slots and the error code are plain strings.
 */
using System;

namespace LorleDex.Business
{
    public class ErrorPackBean
    {
        public string barcode { get; set; }

        public DateTime scanTime { get; set; }

        public DateTime packOnTime { get; set; }

        public DateTime packOffTime { get; set; }

        public DateTime sendTime { get; set; }

        public string platID { get; set; }

        public string carID { get; set; }

        public string droppedSlot { get; set; }

        public string desSlots { get; set; }

        public string errorPackName { get; set; }

        public string errorPackSlots { get; set; }

        public string rightPackName { get; set; }

        public string rightPackSlots { get; set; }

        /// <summary>
        /// Stored as text, while ErrorCodeDef looks codes up by int, so it must be parsed before
        /// such a lookup.
        /// </summary>
        public string droppedErrorCode { get; set; }

        public string reason { get; set; }

        public string bindUUid { get; set; }
    }
}
