/*
 * Describes what one room holds, as a type plus a content id, and round-trips through a
 * space-separated text form: ToString writes it and Parse reads the already-split fields back.
 */
using System;

namespace DeadShell 
{
	public class Content{

		public int RoomId { get; private set; }
		public Content.CnType Type { get; private set; }
		public string ContentId { get; private set; }

		public enum CnType : byte 
		{
			/// <summary>
			/// Values are numbered from Empty = 0 in order, so Item is 5 and Box is 6; these
			/// numbers are what ToString writes and Parse reads.
			/// </summary>
			Empty = 0, Start, Finish, Ambush, Corpse, Item, Box,
			AmmoTerminal, HealTerminal
		}

		public Content (int roomId, Content.CnType type, string contentId){
			this.RoomId = roomId;
			this.Type = type;
			this.ContentId = contentId;
		}

		public void MakeEmpty ()
		{
			Type = CnType.Empty;
			ContentId = string.Empty;
		}

		public void MakeItem (string nContentId)
		{
			Type = CnType.Item;
			ContentId = nContentId;
		}

		public override string ToString ()
		{
			// Example: room 3 holding a Box with id "b1" gives "3 6 b1"; after MakeEmpty the same
			// room gives "3 0 " with a trailing space.
			return RoomId + " " + (byte)Type + " " + ContentId;
		}

		public static Content Parse(string[] source){
			return new Content (
				Convert.ToInt32 (source [0]),
				(Content.CnType)(byte)Convert.ToInt32 (source [1]),
				source [2]);
		}
	}
}
