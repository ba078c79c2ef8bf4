/*
 * The undo list shared by all pages: elements push a record for each edit (Push), and the newest
 * record (Tail) is replayed onto its element to take the edit back. The host sets m_bInitialized
 * once it records deletions and m_bReplaying while it replays, so replaying records nothing new.
 * The records below add what the create, stretch, erase and delete edits need beside the
 * move, hot point, flip, rotate and snapshot records.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SVGLib
{
	public abstract partial class SvgOperation
	{
		private static readonly List<SvgOperation> m_lstOperation = new List<SvgOperation>();

		public static bool m_bInitialized = false;
		public static bool m_bReplaying = false;

		/// <summary>
		/// Set when the page must be redrawn after this record is replayed.
		/// </summary>
		public bool m_bRefresh = false;

		public static void Push(SvgOperation oper)
		{
			lock (m_lstOperation)
				m_lstOperation.Add(oper);
		}

		/// <summary>
		/// The newest record, or null when none is recorded.
		/// </summary>
		public static SvgOperation Tail()
		{
			lock (m_lstOperation)
				return m_lstOperation.Count > 0 ? m_lstOperation[m_lstOperation.Count - 1] : null;
		}
	}

	/// <summary>
	/// Creation of an element, with the point its first stretch started from.
	/// </summary>
	public class SvgOperationCreate : SvgOperation
	{
		public PointF ptInitStretch;

		public SvgOperationCreate(OperationType type, SvgElement svgEle) : base(type, svgEle)
		{
		}
	}

	/// <summary>
	/// A stretch of an element to the given point.
	/// </summary>
	public class SvgOperationStretch : SvgOperation
	{
		public PointF point;

		public SvgOperationStretch(OperationType type, SvgElement svgEle, float x, float y) : base(type, svgEle)
		{
			point = new PointF(x, y);
		}
	}

	/// <summary>
	/// One stroke of the eraser over a polyline: where it passed and how wide it was.
	/// </summary>
	public class SvgOperationErase : SvgOperation
	{
		public PointF m_ptEraser;
		public int m_nEraserWidth;

		public SvgOperationErase(OperationType type, SvgElement svgEle) : base(type, svgEle)
		{
		}
	}

	/// <summary>
	/// Deletion of an element from its page.
	/// </summary>
	public class SvgOperationDelete : SvgOperation
	{
		public SvgOperationDelete(OperationType type, SvgElement svgEle) : base(type, svgEle)
		{
		}
	}
}
