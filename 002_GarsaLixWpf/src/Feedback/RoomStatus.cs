/*
 * Snapshots a PokerRoom's name, logon state, tables and config dumps into a plain settable object;
 * a null room yields null.
 */
using System;
using System.Collections.Generic;
using GarsaLix.Collections;
using GarsaLix.Integration;
using GarsaLix.Linq;

namespace GarsaLix.Wpf.Feedback {
    public class RoomStatus {
        public static RoomStatus FromRoom(PokerRoom room) {
            if (room == null) {
                return null;
            }

            // Any exception thrown while reading the room is caught, so a failing room still
            // produces a status object instead of breaking the caller.
            try {
                return new RoomStatus {
                    Name = room.Name,
                    IsLoggedOn = room.IsLoggedOn,
                    Tables = NotifyingEnumerable.CopyTransform(room.Tables, TableStatus.FromTable),
                    ConfigFileDumps = room.GetConfigDumps()
                };
            } catch (Exception ex) {
                // Only the exception is filled in; the other properties keep their defaults of
                // null or false.
                return new RoomStatus { RoomStatusLoadException = ex };
            }
        }
        public Exception RoomStatusLoadException { get; set; }

        public bool IsLoggedOn { get; set; }

        public string Name { get; set; }

        public TableStatus[] Tables { get; set; }

        public Dictionary<string, string> ConfigFileDumps { get; set; }
    }
}
