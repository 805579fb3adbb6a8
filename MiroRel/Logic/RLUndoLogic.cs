/*
 * Keeps a bounded stack of insert operations on worksheets and undoes the newest. An entry either
 * names a snapshot picture to delete or holds the cells' earlier formulas or values to write back.
 * AddInsertOperation drops the oldest entry once 50 are held, and OnDeleteSheet removes entries
 * for a deleted sheet. UndoLastInsert pops the top entry even when restoring fails.
 */
using MiroRel.Util;
using Microsoft.Office.Interop.Excel;
using MiroRel.Logic.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace MiroRel.Logic
{
	namespace Undo
	{
		[ExcludeFromCodeCoverage]
		public class RLStackInfo
		{
			public Object Sheet { get; set; } 
			public List<InsertData> OldData { get; set; }
			public InsertType InsertType { get; set; }
			public bool IsSnapshot { get; set; }
			public PWSnap Snap { get; set; }
		}

		[ExcludeFromCodeCoverage]
		public class InsertData
		{
			public string Formula { get; set; }
			public string Value { get; set; }
			public string Cell { get; set; }
		}

		public class RLUndoLogic : IRLUndoLogic
		{
			public event EventHandler<UndoErrorType> OnObjectNotFound;
			private Stack<RLStackInfo> RLStack;

			/// <summary>
			/// Fixed at 50 by the constructor.
			/// </summary>
			private readonly int StackLimit;

			public RLUndoLogic()
			{
				RLStack = new Stack<RLStackInfo>();
				StackLimit = 50;
			}

			public Stack<RLStackInfo> GetStackToValidate()
			{
				return RLStack;
			}

			public void AddInsertOperation(RLStackInfo insertInfo)
			{
				// Building a Stack from a Stack reverses it, because enumeration runs top to
				// bottom. With 50 entries, the first copy puts the oldest on top and Pop drops it.
				// The second copy restores newest-on-top with 49 entries, and the push brings it
				// back to 50.
				if (GetStackSize() == StackLimit)
				{
					var newStack = new Stack<RLStackInfo>(RLStack);
					newStack.Pop();
					RLStack = new Stack<RLStackInfo>(newStack);
					newStack = null;
					RLStack.Push(insertInfo);
				}
				else
				{
					RLStack.Push(insertInfo);
				}
			}

			public void OnDeleteSheet(Worksheet sheet)
			{
				var cont = RLStack.Count;
				// Entries are popped top-first into newStack, which reverses them, and the rebuild
				// reverses again so order is kept. Sheet is typed object, so != compares
				// references.
				var newStack = new Stack<RLStackInfo>();
				for (var i = 0; i < cont; i++)
				{
					var info = RLStack.Peek();
					if (info.Sheet != sheet)
					{
						newStack.Push(info);
					}
					RLStack.Pop();
				}
				RLStack = new Stack<RLStackInfo>(newStack);
			}

			public void ClearStack()
			{
				RLStack.Clear();
			}

			public void UndoLastInsert()
			{
				// Peek sits outside the try and throws on an empty stack, so callers need
				// GetStackSize first.
				var info = RLStack.Peek();
				try
				{
					var ws = (Worksheet)info.Sheet;
					ws.Activate();
					if (info.IsSnapshot)
					{
						var pictures = (Pictures)ws.Pictures(Missing.Value);
						string targetName = info.Snap.Id; //nombre de la snapshot
						var pictureFound = false;
						// Only the first picture whose name equals the snap id is deleted. If none
						// matches, OnObjectNotFound is raised with a null sender.
						foreach (Picture pic in pictures)
							if (pic.Name == targetName)
							{
								pictureFound = true;
								pic.Delete();
								break;
							}
						if (!pictureFound)
							NotifyObjectNotFound(UndoErrorType.SnapshotNotFound);
					}
					else
					{
						//get range to select
						var startCell = info.OldData[0].Cell; //A1
						// The first and last OldData cells are used as range corners. An empty
						// list throws here and is caught below.
						var endCell = info.OldData[info.OldData.Count - 1].Cell; //A5
						//seleccionar rango
						ws.Range[startCell, endCell].Select();
						foreach (var data in info.OldData)
						{
							// A stored formula wins over the value; if both are null, the cell is
							// set to null.
							var value = data.Formula ?? data.Value;

							ws.Range[data.Cell].Value = value;
						}
					}
					RLStack.Pop();
				}
				catch (Exception ex)
				{
					// A failed entry is still removed, so it cannot block later undos.
					RLStack.Pop();
					Log.LogEntry(ex);
				}
				
			}

			public int GetStackSize()
			{
				return RLStack.Count;
			}

			private void NotifyObjectNotFound(UndoErrorType error)
			{
				OnObjectNotFound?.Invoke(null, error);
			}
		}

		[ExcludeFromCodeCoverage]
		public class BeforeInsertEventData
		{
			public Worksheet Worksheet { get; set; }
			public string[,] Udfs { get; set; }
			public int ColIndex { get; set; }
			public int RowIndex { get; set; }
			public InsertType InsertType { get; set; }
			public PWSnap Snap { get; set; }
			public bool IsSnapshot { get; set; }

			public BeforeInsertEventData(Worksheet ws, string[,] udfs, int colIndex, int rowIndex, InsertType insertType, PWSnap snap = null, bool isSnapshot = false)
			{
				Worksheet = ws;
				Udfs = udfs;
				ColIndex = colIndex;
				RowIndex = rowIndex;
				InsertType = insertType;
				Snap = snap;
				IsSnapshot = isSnapshot;
			}
		}

	}


	public class ToolTipEventArgs : EventArgs
	{
		public string MyEventString { get; set; }

		public ToolTipEventArgs(string myString)
		{
			MyEventString = myString;
		}
	}
}
