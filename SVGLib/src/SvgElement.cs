/*
 * Models one node of an editable SVG document tree. Each node keeps a list of typed attributes, a
 * doubly linked place among its parent, children and siblings, and page geometry: a center, a
 * rotate center, an angle and a translation, with the fields ending in 0 holding the values from
 * the start of the current edit. Drawing, hit testing and point conversion all rely on the same
 * transform: shift by center minus rotate center, rotate about the origin, shift to the rotate
 * center, then add the translation. The Transform attribute is read in by ParseTransformData and
 * written back by SetTransformData. The raise methods fire events whose built-in handlers turn
 * edits into SvgOperation records for replay.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace SVGLib
{
	#region SvgElement
	/// <summary>
	/// Base for every element kind; subclasses add their own attributes, drawing and stretching by
	/// overriding the virtual members, while this class supplies the tree links, attribute storage,
	/// XML output and rotation math.
	/// </summary>
	[DefaultProperty("Id")]
	public class SvgElement : SVGLib.Interface.IRotatable
	{
		//===============================public================================
		//////////////////////////////////////////////////////////////////////
		//position
		//////////////////////////////////////////////////////////////////////
		// initial box position
		public float m_nInitXPos;
		/// <summary>
		/// Together with the field above, this is set only by Replay's snapshot case, and only
		/// while both are still zero, to the top-left of the bounding box: a center of 100,50 with
		/// a 40x20 box gives 80,40.
		/// </summary>
		public float m_nInitYPos;

		//current box position
		public float m_nXCenter;
		/// <summary>
		/// Page position of the element's local origin before rotation; m_rectBounding and the
		/// other mark rectangles are laid out around this point, and SvgPan shifts it together with
		/// the rotate center.
		/// </summary>
		public float m_nYCenter;

		//container position
		public float m_nXCenter0;
		/// <summary>
		/// Start-of-edit copies of the center, set by SetRotateCenter, ResetRotateCenter and
		/// WriteBox; SvgPan0 adds a total drag offset to them instead of stacking small moves.
		/// </summary>
		public float m_nYCenter0;

		//Real center
		public float m_nXRealCenter;
		public float m_nYRealCenter;

		//////////////////////////////////////////////////////////////////////
		//rotation
		//////////////////////////////////////////////////////////////////////
		//if shape has been rotated
		public bool m_bRotated;
		//current angle of rotation
		public float m_nRotateAngle;
		//current rotation center (rotation center of rotation)
		public float m_nXRotateCenter;
		/// <summary>
		/// Page point the element turns about; TranslatePointToCenter and
		/// TranslatePointToRotateCenter subtract it first, so the pivot has to be moved along with
		/// the center to keep the pivot fixed relative to the shape.
		/// </summary>
		public float m_nYRotateCenter;

		//container rotation
		public float m_nRotateAngle0;
		/// <summary>
		/// Baseline angle and pivot; SvgAngleRotate0 and SvgRotate0 add a difference to the
		/// baseline angle, and SetTransformData writes these baseline values rather than the live
		/// ones into the transform attribute.
		/// </summary>
		public float m_nXRotateCenter0;
		public float m_nYRotateCenter0;

		//Point in 3D Coord
		public System.Drawing.Point m_Point3D;

		//////////////////////////////////////////////////////////////////////
		//how this element is drawn
		//////////////////////////////////////////////////////////////////////
		//the rectangle to bound the shape, rotate related
		public RectangleF m_rectBounding;
		//the rectangle where rotate icon is located
		public RectangleF m_rectMidtop;
		//the rectangle where scale icon is located
		public RectangleF m_rectRightbottom;
		//the rectangle where targetlink icon is located
		public RectangleF m_rectLink;

		//if this element has been selected
		public bool m_bSelected;

		// If this hotpoint image is vertial or horizatial fliped
		protected bool m_bVertFlipped;
		/// <summary>
		/// Flip flags; the IsHorizFliped and IsVertFliped setters keep them in step with the flip
		/// attributes, and FinishEleAttr reads them back from those attributes.
		/// </summary>
		protected bool m_bHorizFlipped;

		// If this element has been dragged and copied
		public bool m_bSvgDragCopy;

		// Selection Pen Width
		public float m_nSelPenWidth;
		// Selection Pen Style
		public DashStyle m_nSelPenStyle;

		// Height of rotate cicle
		public float m_nRotateCircleHeight;
		// Radius of rotate circle
		public float m_nRotateCircleRadius;
		// Width = Height of the link rectangle
		public float m_nLinkRectangleLen;


		//////////////////////////////////////////////////////////////////////
		//elemets status
		//////////////////////////////////////////////////////////////////////
		public bool m_bLockFlag;
		//if this element has been translated 
		public bool m_bTranslated;
		//the distance to move, translate related
		public float m_nXTranslateDist;
		/// <summary>
		/// Translation applied after rotation, so it is in page units; ParseTransformData fills it
		/// from translate() and the point conversions subtract it before undoing the rotation.
		/// </summary>
		public float m_nYTranslateDist;

		//container translate
		public float m_nXTranslateDist0;
		/// <summary>
		/// Baseline translation that SetTransformData serializes into translate();
		/// TranslatePointToCenterRaw and TranslatePointToRotateCenter0 use it in place of the live
		/// distance.
		/// </summary>
		public float m_nYTranslateDist0;


		//if the shape has been scaled
		public bool m_bScaled;
		//the parameter to scale width
		public float m_nXScaleVal;
		//the parameter to scale height
		public float m_nYScaleVal;


		//////////////////////////////////////////////////////////////////////
		//save current point
		//////////////////////////////////////////////////////////////////////
		public PointF m_ptStretchCurrent;
		/// <summary>
		/// SvgStretch(PointF) stores the latest stretch point here even when the element is locked,
		/// and Replay's stretch case sets it before replaying the stretch.
		/// </summary>
		public PointF m_ptInitStretchCurrent;

		public int m_nDisX;
		public int m_nDisY;


		//for replay
		public Guid m_GuidOfElement;		// Global Unique Id

		//if the rotate icon is being dragged
		public bool m_bRotateMove;

		//////////////////////////////////////////////////////////////////////
		//links and element data
		//////////////////////////////////////////////////////////////////////
		protected SvgElement m_Parent;
		/// <summary>
		/// m_Child is the first child and m_LastChild the last; children form a chain through
		/// m_Next and m_Previous, and the link methods below update these pointers on both ends of
		/// each change.
		/// </summary>
		protected SvgElement m_Child;
		protected SvgElement m_LastChild;
		protected SvgElement m_Next;
		protected SvgElement m_Previous;

		/// <summary>
		/// Document passed to the constructor and kept for the element's lifetime.
		/// </summary>
		public SvgDoc m_doc;

		protected int m_nInternalId;
		public string m_strElementName;
		/// <summary>
		/// Text written between the open and close tags; OpenXMLTag self-closes the tag only when
		/// this is empty and there are no children.
		/// </summary>
		protected string m_strElementValue;
		/// <summary>
		/// Only when this is set does CloneAttributeList copy the element text along with the
		/// attributes.
		/// </summary>
		protected bool m_bHasValue;
		protected SvgElementType m_ElementType;
		/// <summary>
		/// Ordered attribute entries; lookups scan from the front and take the first match, and the
		/// setters only update entries that already exist, so an attribute a subclass never adds
		/// with AddAttr cannot be set.
		/// </summary>
		private ArrayList m_arrayAttributes;
		protected string m_strElementFriendName;

		/// <summary>
		/// The constructor attaches this element's own recording handler to every event below
		/// except PropertyChanged, so raising them pushes operations even with no outside
		/// subscriber.
		/// </summary>
		public event EventHandler PropertyChanged;
		public event EventHandler CreatePropertyChanged;
		public event EventHandler MovePropertyChanged;
		public event EventHandler RotatePropertyChanged;
		public event EventHandler StretchPropertyChanged;
		public event EventHandler SnapshotEvent;
		public event EventHandler EraseEventHandler;
		public event EventHandler HotpointMoveEventHandler;
		public event EventHandler FlipEventHandler;

		//函数功能：激起创建属性事件 
		public void raiseCreateEvent()
		{
			// With the constructor's handler attached, this pushes a snapshot followed by whatever
			// create operation GetOperation supplies.
			if( CreatePropertyChanged != null )
				CreatePropertyChanged(this,EventArgs.Empty);
		}
		//函数功能：激起移动属性事件 
		public void raiseMoveEvent()
		{
			if( MovePropertyChanged != null )
				MovePropertyChanged(this,EventArgs.Empty);
		}
		//函数功能：激起状态修改事件
		public void raiseSnapshotEvent()
		{
			// Records a snapshot of the attribute string from GetModifiableAttributes; for a group
			// each child records its own snapshot.
			if( SnapshotEvent != null )
				SnapshotEvent(this,EventArgs.Empty);
		}
		//函数功能：激起旋转属性事件 
		public void raiseRotateEvent()
		{
			if( RotatePropertyChanged != null )
				RotatePropertyChanged(this,EventArgs.Empty);
		}
		//函数功能：激起缩放属性事件 
		public void raiseStretchEvent()
		{
			if( StretchPropertyChanged != null )
				StretchPropertyChanged(this,EventArgs.Empty);
		}
		//函数功能：激起删除事件 
		public void raiseEraseEvent()
		{
			// The handler the constructor attaches to this event is empty, so only outside
			// subscribers react to an erase.
			if( EraseEventHandler != null )
				EraseEventHandler(this,EventArgs.Empty);
		}
		public void raiseHotpointMoveEvent()
		{
			// Records a hotpoint-move operation when GetOperation supplies one; the base
			// GetOperation returns null for this type.
			if( HotpointMoveEventHandler != null )
				HotpointMoveEventHandler(this,EventArgs.Empty);
		}
		public void raiseFlipEvent()
		{
			// Records the current flip flags as a flip operation, which Replay later applies back
			// through the flip properties.
			if( FlipEventHandler != null )
				FlipEventHandler(this,EventArgs.Empty);
		}
		


		//============================properties==========================
		[Category("(Core)"), Description("Standard XML attribute for assigning a unique name to an element."),Browsable(false)] 
		public String Id
		{
			// Reads as an empty string when the id attribute holds null, since
			// GetAttributeStringValue maps a missing value to "".
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrCore_Id);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrCore_Id, value);} 
		}

		[Category("(Specific)"), Description("Transform of the element. A value of specify how to transform the element."), Browsable(false)]
		public String Transform
		{
			// Text form of the rotation and translation; ParseTransformData turns it into fields
			// and SetTransformData rebuilds it from the baseline fields.
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrSpecific_Transform);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Transform, value);}
		}

		[Category("(链接对象)"),Description("链接对象文件的路径"),DisplayName("链接对象")]
		public String Target
		{
			// A non-empty target makes DrawSelectedMark show the link icon and lets SearchPoint
			// report ppTargetLink.
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_Target);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_Target, value);}
		}

		[Category("(链接声音)"),Description("链接声音文件的路径"),DisplayName("链接声音")]
		public String Voice
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_Voice);}
			set{SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_Voice, value);}
		}

		//每个对象附加属性部分
		#region EleAttr
		bool m_bIsTool = false;
		/// <summary>
		/// Tool elements are left out of GetXML, record no operations, and get a reduced selection
		/// mark in DrawSelectedMark.
		/// </summary>
		[ReadOnly(true), Category("通用"),DisplayName("是否是工具"),Description("是否是工具")]
		public bool IsTool
		{
			get{return m_bIsTool;}
			set{m_bIsTool = value;}
		}

		[Category("通用"),DisplayName("是否锁定"), Description("是否锁定")]
		public bool IsLocked
		{
			get{return m_bLockFlag;}
			// Keeps flag and attribute in step: locked stores "1", unlocked stores null;
			// FinishEleAttr treats only the integer 1 as locked, and a locked element refuses
			// SvgPan, SvgPan0, SvgAngleRotate, SvgAngleRotate0, SvgPointRotate and the stretch
			// calls.
			set
			{
				m_bLockFlag = value;
				if( m_bLockFlag )
					SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Lock,"1");
				else
					SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Lock,null);
			}
		}

		[Category("通用"),DisplayName("是否水平翻转"), Description("是否水平翻转")]
		public bool IsHorizFliped
		{
			get{return m_bHorizFlipped;}
			// Same pairing as IsLocked: "1" when flipped, null otherwise, so saved XML carries the
			// flip only while it is on.
			set
			{
				m_bHorizFlipped = value;
				if( m_bHorizFlipped )
					SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_HorizFlip,"1");
				else
					SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_HorizFlip,null);
			}
		}

		[Category("通用"),DisplayName("是否垂直翻转"), Description("是否垂直翻转")]
		public bool IsVertFliped
		{
			get{return m_bVertFlipped;}
			set
			{
				m_bVertFlipped = value;
				if( m_bVertFlipped )
					SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_VertFlip,"1");
				else
					SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_VertFlip,null);
			}
		}

		[Category("显示"),DisplayName("显示顺序"), Description("显示顺序")]
		public string OrderOfShow
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrProperty_OrderOfShow);}
			set
			{
				// The text is stored first and then parsed, so a null or non-numeric value leaves
				// the attribute changed while int.Parse throws before m_nOrderOfShow is updated.
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrProperty_OrderOfShow,value);
				m_nOrderOfShow = int.Parse(value);
			}
		}

		[Category("显示"),DisplayName("显示模式"), Description("显示模式")]
		public string ShowMode
		{
			get{return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrProperty_SpecialShowMode);}
			set
			{
				// The parsed integer is cast to SpecialShowMode without a range check, so any
				// integer is accepted; the constructor starts it at "0", which is Normal.
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrProperty_SpecialShowMode,value);
				m_nSpecialShowMode = (SpecialShowMode)(System.Int32.Parse(value));

			}
		}

		//页面对象附加属性部分
		#region PageAttr
		// m_bShowSpotLight
		[Category("Propery"),Browsable(false),Description("Show SpotLight")]
		public bool ShowSpotLight
		{
			set
			{
				// Stored as the integer 1 or 0 and read back as nonzero; like the other page flags
				// below, it only works when the attribute list holds an entry of this type, which
				// the base constructor does not add, so otherwise the set is dropped and the get
				// returns false.
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageShowSpotLight, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageShowSpotLight) != 0;
			}
		}

		// m_bShowScreenShade
		[Category("Propery"),Browsable(false),Description("Show ScreenShade")]
		public bool ShowScreenShade
		{
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageShowScreenShade, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageShowScreenShade) != 0;
			}
		}

		// m_bShowSelfResearch
		[Category("Propery"),Browsable(false),Description("Show SelfResearch")]
		public bool ShowSelfResearch
		{
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageShowSelfResearch, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageShowSelfResearch) != 0;
			}
		}

		// m_bShowCoResearch
		[Category("Propery"),Browsable(false),Description("Show CoResearch")]
		public bool ShowCoResearch
		{
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageShowCoResearch, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageShowCoResearch) != 0;
			}
		}

		// m_bIsSummaryToday
		[Category("Propery"),Browsable(false),Description("Whether the Document is SummaryToday")]
		public bool IsSummaryToday
		{
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageIsSummaryToday, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageIsSummaryToday) != 0;
			}
		}

		// m_bIsAssignmentToday
		[Category("Propery"),Browsable(false),Description("Whether the Document is AssignmentToday")]
		public bool IsAssignmentToday
		{
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageIsAssignmentToday, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageIsAssignmentToday) != 0;
			}
		}

		// m_bIsGuideToday
		[Category("Propery"),Browsable(false),Description("Whether the Document is GuideToday")]
		public bool IsGuideToday
		{
			set
			{
				SetAttributeValue(SvgAttribute.SvgAttributeType.attrPageIsGuideToday, value?1:0);
			}
			get
			{
				return GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrPageIsGuideToday) != 0;
			}
		}

		#endregion
		#endregion


		//============================link operation=============
		//init all links
		public void initLink()
		{
			// Clears only this element's pointers; parent and siblings that still point here are
			// left unchanged, so use unlinkElement to detach from a tree.
			m_Parent = null;
			m_Child = null;
			m_LastChild = null;
			m_Previous = null;
			m_Next = null;
		}
		//get parent element
		public SvgElement getParent()
		{
			return m_Parent;
		}
		//set parent element
		public void setParent(SvgElement ele)
		{
			// Appends this element as the parent's last child, while null clears only m_Parent;
			// m_Next is not reset, so the element is expected to be unlinked first. Example:
			// parent with A,B, then C.setParent gives B.m_Next = C, C.m_Previous = B, and the last
			// child becomes C.
			if(ele==null)
			{
				m_Parent = null;
			}
			else
			{
				m_Parent = ele;
				// An empty parent gets this element as its first child too, and the check below
				// then also makes it the last.
				if(ele.m_Child==null)
				{
					ele.m_Child = this;
				}

				if(ele.m_LastChild==null)
					ele.m_LastChild = this;
				else
				{
					ele.m_LastChild.m_Next = this;
					m_Previous = ele.m_LastChild;
					ele.m_LastChild = this;
				}
			}
		}
		//get first child element
		public SvgElement getChild()
		{
			return m_Child;
		}
		//set first child element
		public void setChild(SvgElement ele)
		{
			// Inserts ele at the head of the child list; passing null drops the parent's first and
			// last pointers while leaving the children's own links as they were.
			if(ele==null)
			{
				m_Child = null;
				m_LastChild = null;
			}
			else
			{
				// Returning when ele is already the first child stops ele.m_Next from being
				// pointed back at ele itself.
				if(ele.m_Parent==this&&ele.m_Parent.getChild()==ele)
					return;
				ele.m_Parent = this;
				if(m_Child!=null)
				{
					ele.m_Next = m_Child;
					m_Child.m_Previous = ele;
				}
				m_Child = ele;
				if(m_LastChild==null)
					m_LastChild = ele;
			}
		}
		//get first last child
		public SvgElement getLastChild()
		{
			return m_LastChild;
		}
		//set first last child
		public void setLastChild(SvgElement ele)
		{
			// Appends ele at the tail; null clears both ends, the same as setChild(null).
			if(ele==null)
			{
				m_Child = null;
				m_LastChild = null;
			}
			else
			{
				// Already the last child: relinking would make ele its own previous sibling, so
				// return.
				if(ele.m_Parent==this&&ele.m_Parent.getLastChild()==ele)
					return;
				ele.m_Parent = this;
				if(m_LastChild!=null)
				{
					m_LastChild.m_Next = ele;
					ele.m_Previous = m_LastChild;
					ele.m_Next = null;
				}
				m_LastChild = ele;
				if(m_Child==null)
					m_Child = ele;
			}
		}
		//get the next sibling element
		public SvgElement getNext()
		{
			return m_Next;
		}
		//set the next sibling element
		public void setNext(SvgElement ele)
		{
			// Inserts this element directly before ele under ele's parent: with siblings A,B,
			// calling C.setNext(B) gives A,C,B. Null leaves everything unchanged.
			if(ele==null)
				return;
			m_Parent = ele.m_Parent;
			m_Previous = ele.m_Previous;
			m_Next = ele;
			if(ele.m_Previous!=null)
			{
				ele.m_Previous.m_Next = this;
			}
			else
			{//the element is the first child and we insert this after the element
				// No previous sibling means ele was first, so the parent's first-child pointer
				// must move to this element or the parent would skip it.
				if(ele.m_Parent!=null&&ele.m_Parent.m_Child==ele)
					ele.m_Parent.m_Child = this;
			}
			ele.m_Previous = this;
		}
		//get the previous sibling element
		public SvgElement getPrevious()
		{
			return m_Previous;
		}
		//set the previous sibling element
		public void setPrevious(SvgElement ele)
		{
			// Inserts this element directly after ele: with A,B, calling C.setPrevious(A) gives
			// A,C,B; when ele was the last child, the parent's last pointer moves to this.
			if(ele==null)
				return;
			m_Parent = ele.m_Parent;
			m_Next = ele.m_Next;
			m_Previous = ele;

			if(ele.m_Next!=null)
			{
				ele.m_Next.m_Previous = this;
			}
			ele.m_Next = this;
			if(ele.m_Parent!=null&&ele.m_Parent.m_LastChild==ele)
			{
				ele.m_Parent.m_LastChild = this;
			}

		}
		
		//unlink this element from parents automaticaly
		public void unlinkElement()
		{
			// Splices this element out by joining its neighbours and moving the parent's first or
			// last pointer past it; its own children stay attached under it.
			SvgElement parent = m_Parent;
			SvgElement next = m_Next;
			SvgElement prev = m_Previous;

			if(parent!=null)
			{
				if(parent.m_Child==this)
					parent.m_Child = next;
				if(parent.m_LastChild==this)
					parent.m_LastChild = prev;
			}
			if(next!=null)
				next.m_Previous = prev;
			if(prev!=null)
				prev.m_Next = next;
			m_Parent = null;
			m_Previous = null;
			m_Next = null;
		}
		
		//=========================internal id==============
		public int getInternalId()
		{
			return m_nInternalId;
		}
		public void setInternalId(int nId)
		{
			m_nInternalId = nId;
		}

		//===============================element value========================
		public string getElementFriendName()
		{
			return m_strElementFriendName;
		}
		public string getElementName()
		{
			return m_strElementName;
		}
		public string getElementValue()
		{
			return m_strElementValue;
		}
		public void setElementValue(string sValue)
		{
			m_strElementValue = sValue;
		}
		public bool HasValue()
		{
			return m_bHasValue;
		}

		//===============================element type===============================
		public SvgElementType getElementType()
		{
			return m_ElementType;
		}
		public SvgElementType ElementType
		{
			get{return m_ElementType;}
		}

		//===============================xml tag===================================
		public string OpenXMLTag()
		{
			// Builds the opening tag from every attribute in list order, so FillAttributeList's
			// in-place sort also changes the order seen in the output.
			string strValue = "<" + m_strElementName;
			for(int i=0; i<m_arrayAttributes.Count; i++)
			{
				SvgAttribute attr = (SvgAttribute) m_arrayAttributes[i];
				// For images the href is written empty, and the image reference goes into a
				// separate ImageHRef attribute taken from SvgImage.
				if (m_ElementType == SvgElementType.typeImage && 
					attr.AttributeType == SvgAttribute.SvgAttributeType.attrXLink_HRef)
				{
					// For image, process attribute href to save space
					strValue += " xlink:href=\"\"";
					strValue += " ImageHRef=\"" + ((SvgImage)this).ImageHRef + "\"";
				}
				else
				{
					strValue += attr.GetXML();
				}
			}
			// No text: self-close when there are no children, otherwise end with ">\n" so the
			// children follow on new lines; with text, ">" is followed directly by the encoded
			// text.
			if (m_strElementValue == "")
			{
				if (m_Child == null)
				{
					strValue += "/>\n";
				}
				else
				{
					strValue += ">\n";
				}
			}
			else
			{
				strValue += ">";
				// Replaces five characters that would break XML text or the whitespace with
				// substitute characters; SetAttributeValue(string, string) maps the same five
				// back. Example: "a<b" becomes "a", the substitute for '<', then "b".
				char[] chValue = m_strElementValue.ToCharArray();
				for(int i=0; i<chValue.Length; i++)
				{
					if (chValue[i]=='<')	chValue[i]='ð';
					if (chValue[i]=='>')	chValue[i]='ñ';
					if (chValue[i]=='&')	chValue[i]='ò';
					if (chValue[i]=='\n')	chValue[i]='ó';
					if (chValue[i]==' ')	chValue[i]='ô';

				}
				strValue += new string(chValue);
			}
			return strValue;
		}

		public string CloseXMLTag()
		{
			// Returns "" exactly when OpenXMLTag produced a self-closing tag, so the pair always
			// balances.
			if (m_strElementValue == "" && m_Child == null)
			{
				return "";
			}
			else
			{
				return "</" + m_strElementName + ">\n";
			}
		}
		/// <summary>
		/// Serializes this element, then all descendants through the first child, whose own call
		/// follows its siblings, then every later sibling; recursion depth grows with both nesting
		/// and sibling count. A tool contributes nothing, yet its siblings are still written.
		/// </summary>
		public string GetXML()
		{
			string strResult = "";
			try
			{
				if(this.IsTool==false)
				{
					strResult = OpenXMLTag();
					if (m_Child != null)
					{
						string strChild = m_Child.GetXML();
						strResult += strChild;
					}
					string strClose = CloseXMLTag();
					strResult += strClose;
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine("Element.GetXML()" + e.StackTrace);
			}
			//get the next sibling element xml
			SvgElement next = m_Next; 
			// Runs outside the try block, so siblings are still written when building this element
			// throws; the exception is only traced.
			if (next != null)	
			{
				strResult += next.GetXML();
			}
			return strResult;			
		}

		//将本元素各属性值写到XML的节点TagNode中 date:08-5-13
		public string GetTagXml()
		{
			// Unlike GetXML, this does not follow siblings, includes tools, and descends into
			// children only for text and group elements.
			string strTest=this.OpenXMLTag();
			if(this.getElementType()==SvgElementType.typeText||this.getElementType()==SvgElementType.typeGroup)
			{
			for(SvgElement ele=this.getChild();ele!=null;ele=ele.getNext())
			{
				strTest+=ele.GetTagXml();
			}
			}
			strTest+=(this.CloseXMLTag());
			return strTest;	

		}

		//===============================attributes===================================
		// Add an attribute
		protected void AddAttr(SvgAttribute.SvgAttributeType type, object objValue)
		{
			// Appends without checking for an existing entry of the same type; a duplicate would
			// be hidden, since lookups return the first match.
			SvgAttribute attr = new SvgAttribute(type);
			attr.Value = objValue;
			m_arrayAttributes.Add(attr);
		}
		// Get attribute value
		protected internal object GetAttributeValue(SvgAttribute.SvgAttributeType type)
		{
			// Linear scan by type; null means either no entry or an entry whose value is null.
			for(int i=0; i<m_arrayAttributes.Count; i++)
			{
				SvgAttribute attr = (SvgAttribute)m_arrayAttributes[i];
				if (attr.AttributeType == type)
				{
					return attr.Value;
				}
			}
			return null;
		}
		protected internal string GetAttributeStringValue(SvgAttribute.SvgAttributeType type)
		{
			object attr = GetAttributeValue(type);
			if (attr != null)
			{
				return attr.ToString();
			}
			else
			{
				return "";
			}
		}
		/// <summary>
		/// Gives 0 for a missing, empty or unparsable value because conversion errors are
		/// swallowed: "12" gives 12, while "1.5" gives 0 since Convert.ToInt32 rejects a decimal
		/// point.
		/// </summary>
		internal int GetAttributeIntValue(SvgAttribute.SvgAttributeType type)
		{
			object attr = GetAttributeValue(type);
			if(attr != null)
			{
				int n = 0;
				try
				{
					if (attr.ToString().Length == 0)
						return 0;

					n = Convert.ToInt32(attr.ToString());
				}
				catch
				{
				}
				return n;
			}
			else
			{
				return 0;
			}
		}
		/// <summary>
		/// Parses with the shared invariant format provider, so '.' is the decimal separator
		/// whatever the culture; a missing, empty or unparsable value gives 0.
		/// </summary>
		internal float GetAttributeFloatValue(SvgAttribute.SvgAttributeType type)
		{
			object attr = GetAttributeValue(type);
			if(attr != null)
			{
				float n = 0;
				try
				{
					if (attr.ToString().Length == 0)
						return 0;
					n = SvgDoc.ParseFloat(attr.ToString(),localFormatProvider);
				}
				catch
				{
				}
				return n;
			}
			else
			{
				return 0.0f;
			}
		}
		/// <summary>
		/// Only a stored Color unboxes; any other stored object, or no entry, gives Black. The
		/// name-based setter stores Transparent for empty color text.
		/// </summary>
		protected internal Color  GetAttributeColorValue(SvgAttribute.SvgAttributeType type)
		{
			object attr = GetAttributeValue(type);
			if(attr != null)
			{
				Color n = Color.Black;
				try
				{
					n = (Color)attr;
				}
				catch
				{
				}
				return n;
			}
			else
			{
				return Color.Black;
			}
		}

		
		// Set attribute value
		protected internal bool SetAttributeValue(string strName, string strValue)
		{
			// Sets an attribute by its XML name and converts the text by the entry's data type;
			// returns false, with no change, when no entry has that name. The text must not be
			// null outside the href case, since ToCharArray is called on it.
			bool ret=false;
			
			// 解决async.svg 文件解析有错问题。
			if (strName.StartsWith("xlink:href"))
			{
				// if it's an href value, don't change the char '&' which means exchange the char '>'
			}
			else
			{ /* 对于非href的属性值,做最后的替换 */
				// Undoes OpenXMLTag's substitution, so text written out and read back returns to
				// its original characters.
				char[] chValue = strValue.ToCharArray();
				for(int i=0; i<chValue.Length; i++)
				{
					if (chValue[i]=='ð')	chValue[i]='<';
					if (chValue[i]=='ñ')	chValue[i]='>';
					if (chValue[i]=='ò')	chValue[i]='&';
					if (chValue[i]=='ó')	chValue[i]='\n';
					if (chValue[i]=='ô')	chValue[i]=' ';
				}
				strValue = new string(chValue);
			}

			//back to finish old code
			for(int i=0; i<m_arrayAttributes.Count; i++)
			{
				SvgAttribute attr = (SvgAttribute)m_arrayAttributes[i];
				if (attr.Name == strName)
				{
					switch (attr.AttributeDataType)
					{
						case SvgAttribute.SvgAttributeDataType.datatypeString:
						case SvgAttribute.SvgAttributeDataType.datatypeHRef:
							attr.Value = strValue;
							break;
						// Stores the index of the matching text in the entry's enum list: with a
						// list of "a","b","c", the text "c" stores 2. Text that matches nothing
						// stores 0, the same as the first value.
						case SvgAttribute.SvgAttributeDataType.datatypeEnum:
							int nEnumValue = 0;
							try
							{
								for(int j=0; j<attr.AttributeEnumValues.Count; j++)
								{
									if (strValue.Equals((string)attr.AttributeEnumValues[j]))
									{
										nEnumValue = j;
										break;
									}
								}
							}
							catch
							{
							}
							attr.Value = nEnumValue;
							break;
						case SvgAttribute.SvgAttributeDataType.datatypeColor:
							// Empty color text means no color and becomes Transparent; anything
							// else goes through String2Color.
							if (strValue == "")
							{
								attr.Value = System.Drawing.Color.Transparent;
							}
							else
							{
								Color color = attr.String2Color(strValue);
								attr.Value = color;
							}
							break;
					}
					ret = true;
					break;
				}
			}
			return ret;
		}
		// Set attribute value
		protected internal bool SetAttributeValue(SvgAttribute.SvgAttributeType type, object objValue)
		{
			bool ret = false;
			for(int i=0; i<m_arrayAttributes.Count; i++)
			{
				SvgAttribute attr = (SvgAttribute)m_arrayAttributes[i];
				if (attr.AttributeType == type)
				{
					ret = true;
					attr.Value = objValue;
					break;
				}
			}
			return ret;
		}
		/// <summary>
		/// Fills three parallel lists of type, name and value; the element's own attribute list is
		/// sorted in place first, which changes the order of later XML output.
		/// </summary>
		public void FillAttributeList(ArrayList aType, ArrayList aName, ArrayList aValue)
		{
			//取该元素所有属性
			System.Collections.IComparer cEleComparer = new CEleComparer();
		    m_arrayAttributes.Sort(cEleComparer);   
			for(int i=0; i<m_arrayAttributes.Count; i++)		
			{
				SvgAttribute attr = (SvgAttribute)m_arrayAttributes[i];
				aType.Add(attr.AttributeType);
				aName.Add(attr.Name);
				// The image href is reported through SvgImage.HRef, the counterpart of the empty
				// href that OpenXMLTag writes for images.
				if (m_ElementType == SvgElementType.typeImage &&
					attr.AttributeType == SvgAttribute.SvgAttributeType.attrXLink_HRef)
				{
					// For image, get the HRef
					aValue.Add(((SvgImage)this).HRef);
				}
				else
				{
					aValue.Add(attr.Value);
				}
			}
		}
		/// <summary>
		/// Replaces this element's attributes with new entries built from the other element's types
		/// and values in sorted order; as a side effect, the source element's list is sorted too.
		/// </summary>
		public void CloneAttributeList(SvgElement eleToClone)
		{
			ArrayList arrType = new ArrayList();
			ArrayList arrName = new ArrayList();
			ArrayList arrValue = new ArrayList();
			eleToClone.FillAttributeList(arrType, arrName, arrValue);
			m_arrayAttributes.Clear();
			for(int i=0; i<arrType.Count; i++)
			{
				AddAttr((SvgAttribute.SvgAttributeType) arrType[i], arrValue[i]);
			}
			// The text is copied only when this element is of a kind that carries text, whatever
			// the source holds.
			if (m_bHasValue)
			{
				m_strElementValue = eleToClone.m_strElementValue;
			}
		}

		//////////////////////////////////////////////////////////////////////
		//element state
		//////////////////////////////////////////////////////////////////////
		private int m_nDisplayNum = 0;
		public int m_nElementCount = 0;
		public int m_nCurrentPage = 0;
		//operations recorded for this element
		public IList m_lstOper = new ArrayList();
		public bool m_bVisible = true;
		public bool m_bReplayed = false;
		public bool m_bCanPan = true;
		public bool m_bCanRotate = true;
		public bool m_bCanStretch = true;
		public bool m_bCanMoveRotateCenter = true;
		public bool m_bCanUndoRedo = true;
		/// <summary>
		/// When false, GetOperation returns null, so nothing is recorded, and Replay returns
		/// without change.
		/// </summary>
		public bool m_bCanReplay = true;
		public bool m_bCanGroup = true;
		public bool m_bCanFlip = true;
		public bool m_bRotating = false;
		public bool m_bSavedXMLIntoReplay = false;
		public bool m_bSvgProtractor = false;
		public int m_nOrderOfShow = 0;
		public bool m_bShowRotateCenter = false;
		public bool m_bEmbeddedPlaying = false;
		public SpecialShowMode m_nSpecialShowMode = SpecialShowMode.Normal;

		//===============================construction===============================
		protected SvgElement(SvgDoc doc)
		{
			// A new Guid per instance, so a clone made by CloneAttributeList still has its own
			// identity.
			m_GuidOfElement = Guid.NewGuid();
			m_doc = doc;
			m_arrayAttributes = new ArrayList();

			// These entries must exist before any property below is set, because SetAttributeValue
			// by type only updates existing entries.
			AddAttr(SvgAttribute.SvgAttributeType.attrCore_Id, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Transform, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_Lock, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_HorizFlip, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrSpecific_VertFlip, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrXLink_Target, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrXLink_Voice, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrXLink_Voice_StartTime, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrXLink_Voice_StopTime, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrProperty_OrderOfShow, null);
			AddAttr(SvgAttribute.SvgAttributeType.attrProperty_SpecialShowMode, null);

			m_Parent = null;
			m_Child = null;
			m_Next = null;
			m_Previous = null;

			m_strElementName = "unsupported";
			m_strElementValue = "";
			m_bHasValue = false;
			m_ElementType = SvgElementType.typeUnsupported;

			m_bSelected = false;
			m_bSvgDragCopy = false;
			m_nSelPenWidth = 2.0F;
			m_nSelPenStyle = DashStyle.Dash;
			m_nRotateCircleHeight = 20.0F;
			m_nRotateCircleRadius = 6.0F;
			m_nLinkRectangleLen = 16.0F;

			m_nInitXPos = 0.0F;
			m_nInitYPos = 0.0F;
			m_nXCenter = 0.0F;
			m_nYCenter = 0.0F;
			m_nXCenter0 = 0.0F;
			m_nYCenter0 = 0.0F;

			m_bRotated = false;
			m_nRotateAngle = 0.0F;
			m_nXRotateCenter = 0.0F;
			m_nYRotateCenter = 0.0F;
			m_nRotateAngle0 = 0.0F;
			m_nXRotateCenter0 = 0.0F;
			m_nYRotateCenter0 = 0.0F;

			m_bTranslated = false;
			m_nXTranslateDist = 0.0F;
			m_nYTranslateDist = 0.0F;
			m_nXTranslateDist0 = 0.0F;
			m_nYTranslateDist0 = 0.0F;

			m_bScaled = false;
			m_nXScaleVal = 0.0F;
			m_nYScaleVal = 0.0F;

			m_bVisible = true;
			m_bLockFlag = false;
			m_bHorizFlipped = false;
			m_bVertFlipped = false;
			m_bRotateMove = false;
			m_bIsTool = false;

			// Runs after the AddAttr calls so the order and show-mode entries exist; both the
			// attributes and their parsed fields start at 0.
			OrderOfShow = "0";
			ShowMode = "0";

			// The handlers are attached after the fields are set, so raising an event anywhere
			// later can build an operation from the current state.
			CreatePropertyChanged += new EventHandler(SvgElement_CreatePropertyChanged);
			MovePropertyChanged += new EventHandler(SvgElement_MovePropertyChanged);
			StretchPropertyChanged += new EventHandler(SvgElement_StretchPropertyChanged);
			RotatePropertyChanged += new EventHandler(SvgElement_RotatePropertyChanged);
			SnapshotEvent += new EventHandler(SvgElement_SnapshotEvent);
			EraseEventHandler += new EventHandler(SvgElement_EraseEventHandler);
			HotpointMoveEventHandler += new EventHandler(SvgElement_HotpointMoveEventHandler);
			FlipEventHandler += new EventHandler(SvgElement_FlipEventHandler);
		}

		//===============================operation recording===============================
		public void SvgElement_CreatePropertyChanged(object sender, EventArgs e)
		{
			// A group records nothing for itself and forwards to each child in turn; each non-tool
			// leaf pushes a snapshot and then a create operation, and the base GetOperation
			// returns null for create, so only a subclass override produces the second one.
			if (m_ElementType == SvgElementType.typeGroup)
			{
				for (SvgElement ele = getChild(); ele != null; ele = ele.getNext())
					ele.SvgElement_CreatePropertyChanged(sender, e);
			}
			else
			{
				if (IsTool)
					return;
				SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_SnapShot);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
				oper = GetOperation(SvgOperation.OperationType.OperationType_Create);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
			}
		}
		private void SvgElement_SnapshotEvent(object sender, EventArgs e)
		{
			if (m_ElementType == SvgElementType.typeGroup)
			{
				for (SvgElement ele = getChild(); ele != null; ele = ele.getNext())
					ele.SvgElement_SnapshotEvent(sender, e);
			}
			else
			{
				if (IsTool)
					return;
				SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_SnapShot);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
			}
		}
		/// <summary>
		/// Unlike the other handlers, this one does not forward to a group's children; it is
		/// virtual, so subclasses can change how a rotation is recorded.
		/// </summary>
		protected virtual void SvgElement_RotatePropertyChanged(object sender, EventArgs e)
		{
			if (IsTool)
				return;
			SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_Rotate);
			if (oper != null)
			{
				SvgOperation.Push(oper);
				m_lstOper.Add(oper);
			}
		}
		/// <summary>
		/// A group forwards to each child; each non-tool leaf records a stretch operation when
		/// GetOperation supplies one.
		/// </summary>
		private void SvgElement_StretchPropertyChanged(object sender, EventArgs e)
		{
			if (m_ElementType == SvgElementType.typeGroup)
			{
				for (SvgElement ele = getChild(); ele != null; ele = ele.getNext())
					ele.SvgElement_StretchPropertyChanged(sender, e);
			}
			else
			{
				if (IsTool)
					return;
				SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_Stretch);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
			}
		}
		/// <summary>
		/// A group forwards to each child; each non-tool leaf records a move operation when
		/// GetOperation supplies one.
		/// </summary>
		private void SvgElement_MovePropertyChanged(object sender, EventArgs e)
		{
			if (m_ElementType == SvgElementType.typeGroup)
			{
				for (SvgElement ele = getChild(); ele != null; ele = ele.getNext())
					ele.SvgElement_MovePropertyChanged(sender, e);
			}
			else
			{
				if (IsTool)
					return;
				SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_Move);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
			}
		}
		private void SvgElement_EraseEventHandler(object sender, EventArgs e)
		{
		}
		private void SvgElement_HotpointMoveEventHandler(object sender, EventArgs e)
		{
			if (m_ElementType == SvgElementType.typeGroup)
			{
				for (SvgElement ele = getChild(); ele != null; ele = ele.getNext())
					ele.SvgElement_HotpointMoveEventHandler(sender, e);
			}
			else
			{
				if (IsTool)
					return;
				SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_HotpointMove);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
			}
		}
		private void SvgElement_FlipEventHandler(object sender, EventArgs e)
		{
			if (m_ElementType == SvgElementType.typeGroup)
			{
				for (SvgElement ele = getChild(); ele != null; ele = ele.getNext())
					ele.SvgElement_FlipEventHandler(sender, e);
			}
			else
			{
				if (IsTool)
					return;
				SvgOperation oper = GetOperation(SvgOperation.OperationType.OperationType_Flip);
				if (oper != null)
				{
					SvgOperation.Push(oper);
					m_lstOper.Add(oper);
				}
			}
		}

		/// <summary>
		/// Clears only this object's own pointers; the neighbours that point here are not touched.
		/// </summary>
		~SvgElement()
		{
			m_Parent = null;
			m_Child = null;
			m_Next = null;
			m_Previous = null;
		}
		public virtual void Finialize()
		{
		}

		//===============================link target and voice===============================
		public virtual bool SetLinkTarget(string target)
		{
			// Returns false when the element has no target entry; the value goes in as given, with
			// no character mapping.
			return SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_Target, target);
		}
		public virtual string GetLinkTarget()
		{
			return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_Target);
		}
		public virtual bool SetVoice(string voice)
		{
			return SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_Voice, voice);
		}
		public virtual string GetVoice()
		{
			return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_Voice);
		}
		public virtual bool SetVoiceStart(string voice)
		{
			return SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_Voice_StartTime, voice);
		}
		public virtual string GetVoiceStart()
		{
			return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_Voice_StartTime);
		}
		public virtual bool SetVoiceStop(string voice)
		{
			return SetAttributeValue(SvgAttribute.SvgAttributeType.attrXLink_Voice_StopTime, voice);
		}
		public virtual string GetVoiceStop()
		{
			return GetAttributeStringValue(SvgAttribute.SvgAttributeType.attrXLink_Voice_StopTime);
		}

		//实现元素的比较函数
		 class CEleComparer:IComparer
		{   
			/// <summary>
			/// Orders by attribute group, then by attribute type number. Equal keys compare as 1
			/// and 0 is never returned. Example: two entries in group 1 with types 5 and 3 give 1,
			/// so type 3 is placed first.
			/// </summary>
			int System.Collections.IComparer.Compare(object x,object y)   
			{     
				SvgAttribute cEle1, cEle2;   
				cEle1 =(SvgAttribute)x;
				cEle2 =(SvgAttribute)y;
				if(cEle1.AttributeGroup == cEle2.AttributeGroup)
				{
					if((int)(cEle1.AttributeType) < (int)(cEle2.AttributeType))
						return -1;   
					else
						return 1;
				}
				else if((int)(cEle1.AttributeGroup) <(int)(cEle2.AttributeGroup))
					return -1;
				else
					return 1;
			}   
		}
	
		//////////////////////////////////////////////////////////////////////
		//point position
		//////////////////////////////////////////////////////////////////////
		public enum PointPosition
		{
			/// <summary>
			/// Result of SearchPoint; the base class reports only undefined, select, context menu,
			/// target link, rotate, scale and rotate center, and subclasses may report the rest.
			/// </summary>
			ppUndefined = -1,	//pppoint is out of element
			ppSelect = 0,		//pppoint is inside the element
			ppRotate = 1,		//pppoint is at rotate icon
			ppScale = 2,		//pppoint is at scale icon
			ppTargetLink = 3,	//pppoint is at targetlink icon
			ppContextMenu = 4,	//pppoint is at contextmenu icon
			ppRotateCenter = 5,	//pppoint is at rotatecenter icon
			ppRightBorder = 6,		//line and polylines: ppoint is near right border of the element
			ppLeftBorder = 7,
			ppTopBorder = 8,
			ppBottomBorder = 9,
			ppArcRadius = 10,		//donut & pushbtn and arc: ppoint is near arc radius line
			ppHotPoints = 11,		//polylines: ppoint is near one of the hot points
			ppHotRegions = 12,		//any elements: ppoint is inside one of the hot region. In this case, ppt is actually a region index
			ppHotOtherRegions = 13,	//excluding hot regions and hot text
			ppTextBeam = 14,		//text: ppoint is near left or right border of the text element
		}

		//////////////////////////////////////////////////////////////////////
		//special show mode
		//////////////////////////////////////////////////////////////////////
		public enum SpecialShowMode
		{
			/// <summary>
			/// Stored in the show-mode attribute as its integer value and restored by the cast in
			/// ShowMode and FinishEleAttr.
			/// </summary>
			Normal = 0,
			Rotate = 1,
			FlyIn = 2,
			SlowShow = 3,
		}

		//////////////////////////////////////////////////////////////////////
		//element type
		//////////////////////////////////////////////////////////////////////
		public enum SvgElementType
		{
			/// <summary>
			/// The numbers are the enum's integer values; within this class only typeImage,
			/// typeText and typeGroup change behaviour: image href handling, GetTagXml recursion
			/// and event forwarding.
			/// </summary>
			typeUnsupported = 0,
			typeSvg = 1,
			typeDesc = 2,
			typeText = 3,
			typeTSpan = 4,
			typeGroup = 5,
			typeRect = 6,
			typeCircle = 7,
			typeEllipse = 8,
			typeArc = 9,
			typeLine = 10,
			typePath = 11,
			typePolygon = 12,
			typeTrapezia = 13,
			typePolygline = 14,
			typeModePolyline = 15,
			typeImage = 16,
			typeRuler = 17,
			typeTriangle = 18,
			typeSolidPolyline = 19,
			typeLinearGradientPolyline = 20,
			typeTextureColorPolyline = 21,
			typeRedYellowBluePolyline = 22,
			typePie = 23,
			type_MathTool_Protractor = 24,
			typeTrapezoidCube = 25,
			typeTrapezoidCubeDesk = 26,
			typeTrapezoidCubeCone = 27,
			typeTrapezoidCubeCircle = 28,
			type_FormulaText = 29,
			type_Physics_Mechanics_Groove = 30,
			type_Physics_Mechanics_Ellipse_Groove = 31,
			type_Physics_Mechanics_Floor = 32,
			type_Physics_Mechanics_Slope = 33,
			type_Physics_Mechanics_Bevel = 34,
			type_Physics_Mechanics_Belt = 35,
			type_Physics_Mechanics_Force = 36,
			type_Physics_Mechaincs_HookCode = 37,
			type_Physics_Mechaincs_PulleyBlock = 38,
			type_Physics_Mechaincs_PulleyBlock2 = 39,
			type_Physics_Mechaincs_PulleyBlock3 = 40,
			type_Physics_Mechanics_Globule = 41,
			type_Physics_Mechanics_Block = 42,
			type_Physics_Mechanics_Stick = 43,
			type_Physics_Mechanics_Lever = 44,
			type_Physics_Mechanics_Caliper = 45,
			type_Physics_Mechanics_Distance = 46,
			type_Physics_Mechanics_Spring = 47,
			type_Physics_Mechanics_CalibrationReader = 48,
			type_Physics_Mechanics_Flute = 49,
			type_Physics_Mechanics_Dolly = 50,
			type_Physics_Optical_Concave = 51,
			type_Physics_Optical_Concave2 = 52,
			type_Physics_Optical_Concave3 = 53,
			type_Physics_Optical_Convex = 54,
			type_Physics_Optical_Convex2 = 55,
			type_Physics_Optical_Convex3 = 56,
			type_Svg_Physics_Optical_Support = 57,
			type_Svg_Physics_Optical_Candle = 58,
			type_Physics_Electrical_BatteryLegend = 59,
			type_Physics_Electrical_BatteryLegend2 = 60,
			type_Physics_Electrical_BidirectionalSwitchLegend = 61,
			type_Physics_Electrical_SwitchLegend = 62,
			type_Physics_Electrical_LightLegend = 63,
			type_Physics_Electrical_BellLegend = 64,
			type_Physics_Electrical_DCMotorLegend = 65,
			type_Physics_Electrical_ACMotorLegend = 66,
			type_Physics_Electrical_ResistanceLegend = 67,
			type_Physics_Electrical_SlidingResistanceLegend = 68,
			type_Physics_Electrical_GroundingLegend = 69,
			type_Physics_Electrical_CapacitorLegend = 70,
			type_Physics_Electrical_TrumpetLegend = 71,
			type_Physics_Electrical_VoltmeterLegend = 72,
			type_Physics_Electrical_AmmeterLegend = 73,
		}

		//////////////////////////////////////////////////////////////////////
		#region oper

		//约束描述：对象绘制部分   Done: draw shape
		#region element's drawing
			public virtual void DrawShape(Graphics g)
			{
			}
			//约：为对象绘图的时候的附加的东西比如边框什么的  draw selected mark
			public virtual void DrawSelectedMark(Graphics g, bool bTransform)
			{
				// Draws nothing unless selected; subclasses that override this generally call it
				// after drawing the shape.
				if (m_bSelected)
				{
					if (bTransform)
					{
						if (m_bRotated)
						{
							// Builds the element frame: shift by center minus rotate center,
							// rotate about the origin, shift to the rotate center. Example: center
							// 100,100, pivot 80,100, angle 90 puts the local origin at 80,120.
							g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter);
							g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
							g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
						}
						else
						{
							g.TranslateTransform(m_nXCenter, m_nYCenter);
						}
						if (m_bTranslated)
						{
							// The translation is appended after the rotation, so it moves the
							// shape in page units, not along its rotated axes.
							g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
						}
					}
					
					// Green rotate handle, turned red while it is being dragged; hidden during
					// embedded playback, when locked, or when rotation is disabled.
					if (!m_bEmbeddedPlaying && !IsLocked && m_bCanRotate)
					{
						//Draw rotate circle
						SolidBrush brush = new SolidBrush(this.m_bRotateMove?Color.Red:Color.Green);
						g.FillEllipse(brush, m_rectMidtop);
						brush.Dispose();
					}
					//if this element is a tool, move rotate and stretch to top left corner
					if (IsTool)
					{
						Pen pen = new Pen(Color.Black, 1.0F);
						g.DrawLine(pen, 
							m_rectMidtop.X + m_rectMidtop.Width / 2, m_rectMidtop.Y + m_rectMidtop.Height,
							m_rectMidtop.X + m_rectMidtop.Width / 2, -m_rectBounding.Height / 2);
						pen.Dispose();
						if( m_bSvgProtractor == false )
						{
							//Link icon has been deleted for Doc is protractor
							Pen handlePen = new Pen(Color.Black, 1.0F);
							g.DrawEllipse(handlePen, m_rectRightbottom);
							handlePen.Dispose();
						}
						g.ResetTransform();
						return;
					}
					//Draw Link mark
					if (!m_bEmbeddedPlaying)
					{
						// The link icon needs both a non-empty target and the shared image loaded
						// on SvgDoc.
						if (Target != null && Target.Length > 0 && SvgDoc.imgLinkTarget != null)
						{
							g.DrawImage(SvgDoc.imgLinkTarget, m_rectLink);
						}

						//Draw rotate center
						if (m_bCanRotate)
						{
							Pen rotateCenterPen;
							if (m_bShowRotateCenter)
							{
								rotateCenterPen = new Pen(Color.Red, 2.0F);
							}
							else
							{
								rotateCenterPen = new Pen(Color.FromArgb(125, Color.Red), 2.0F);
							}
							PointF ptRotateCenter = new PointF(m_nXRotateCenter, m_nYRotateCenter);
							// The graphics are in the local frame here, so the page-space pivot is
							// converted with TranslatePointToCenter before its 10-unit cross is
							// drawn.
							ptRotateCenter = TranslatePointToCenter(ptRotateCenter);
							g.DrawLine(rotateCenterPen, ptRotateCenter.X - 5.0F, ptRotateCenter.Y,
								ptRotateCenter.X + 5.0F, ptRotateCenter.Y);
							g.DrawLine(rotateCenterPen, ptRotateCenter.X, ptRotateCenter.Y - 5.0F,
								ptRotateCenter.X , ptRotateCenter.Y + 5.0F);
						}

					}

					//Draw scale rectangle!
					Pen markPen =new Pen(Color.Black, 1.0F);
					float[] dashes=new float[2];
					if( !m_bSvgProtractor && !IsLocked && m_bCanStretch)
						g.DrawEllipse(markPen, m_rectRightbottom);
					
					//Draw Rotation icon.
					Rectangle rtRotate = new Rectangle(
						(int)(m_rectRightbottom.Left)+2,
						-(int)m_rectBounding.Height / 2-8,
						(int)m_nRotateCircleRadius * 2-2, 
						(int)m_nRotateCircleRadius * 2-2);
					SolidBrush sbRotate = new SolidBrush(Color.Blue);
					g.DrawEllipse(markPen, rtRotate);
					g.FillPie(sbRotate, rtRotate, -90, 180);
					sbRotate.Dispose();

					//Draw rectangle!
					dashes[0] = 3.0F;	dashes[1] = 4.0F;
					markPen.DashPattern = dashes;
					markPen.DashStyle=DashStyle.Custom;

					// Four box corners plus the stem from the top middle up by the rotate circle
					// height are mapped to device space with the current matrix, so the outline
					// can be drawn without the transform and keep an even dash pattern.
					PointF[] pt = new PointF[6];
					Point[] p = new Point[5];
					pt[0].X = m_rectBounding.X;
					pt[0].Y = m_rectBounding.Y;
					pt[1].X = m_rectBounding.X + m_rectBounding.Width;
					pt[1].Y = m_rectBounding.Y;
					pt[2].X = m_rectBounding.X + m_rectBounding.Width;
					pt[2].Y = m_rectBounding.Y + m_rectBounding.Height;
					pt[3].X = m_rectBounding.X;
					pt[3].Y = m_rectBounding.Y + m_rectBounding.Height;
					pt[4] = new PointF(0, -m_rectBounding.Height / 2);
					pt[5] = new PointF(0, -m_rectBounding.Height / 2 - m_nRotateCircleHeight);

					using (Matrix mtx = g.Transform)
						mtx.TransformPoints(pt);
					// Corners are truncated to whole pixels and the first is repeated to close the
					// outline.
					for(int i=0; i<4; i++)
					{
						p[i].X = (int)pt[i].X;
						p[i].Y = (int)pt[i].Y;
					}
					p[4] = p[0];
					
					// The transform stays reset and anti-aliasing stays on after this method
					// returns, so the caller must set up the graphics again before drawing more.
					g.ResetTransform();
					g.SmoothingMode=SmoothingMode.AntiAlias;
					//Draw rectangle
					if (!m_bEmbeddedPlaying)
					{
						g.DrawLines(markPen, p);
						if(!IsLocked && m_bCanRotate)
							g.DrawLine(markPen, (int)pt[4].X, (int)pt[4].Y, (int)pt[5].X, (int)pt[5].Y);
					}
					g.DrawLine(markPen, (int)pt[1].X, (int)pt[1].Y, (int)pt[1].X +4, (int)pt[1].Y );
					markPen.Dispose();		
				}
			}
		#endregion


			
		#region move hotpoint and rotate
		/// <summary>
		/// Hit test in the element's local frame. Each coordinate is pulled 3 units toward the
		/// origin before testing, and tests run in order of precedence, a later match overriding an
		/// earlier one; a locked element only reports the context menu or link.
		/// </summary>
		public virtual PointPosition SearchPoint(PointF point)
		{
			PointPosition pos = PointPosition.ppUndefined;
			PointF pt = TranslatePointToCenter(point);
			// Example: local 10,-7 becomes 7,-4; a coordinate of exactly 0 becomes 3, because only
			// positive values move down.
			pt.X = pt.X > 0 ? pt.X-3 : pt.X+3;
			pt.Y = pt.Y > 0 ? pt.Y-3 : pt.Y+3;

			RectangleF rc;
			rc = m_rectBounding;
			// The box grows by 10 on every side, so a 40x20 box accepts clicks over 60x40.
			rc.Inflate(10, 10);
			if (rc.Contains(pt))
			{
				//if pt is in current rectangle
				pos = SvgElement.PointPosition.ppSelect;
			}
			
			//Check if in context menu mark
			RectangleF rcContextImage;
			// A locked element skips the handle checks and offers only the context menu area and,
			// when a target exists, the link icon.
			if( m_bLockFlag)
			{	
				rcContextImage = new RectangleF(
					m_rectRightbottom.Left-4, 
					-m_rectBounding.Height / 2 - 8,
					18,
					20);
				if (rcContextImage.Contains(pt))
					pos = SvgElement.PointPosition.ppContextMenu;
			
				//Check mouse point in link mark
				if (m_rectLink.Contains(pt) && GetLinkTarget().Length > 0)
				{
					pos = PointPosition.ppTargetLink;
				}
				return pos;
			}

			if (m_bSelected)
			{
				//Check mouse point in link mark, enlarge the rectangle
				rc = m_rectLink;
				rcContextImage = new RectangleF(
					m_rectRightbottom.Left-4, 
					-m_rectBounding.Height / 2 - 8,
					18,
					20);

				rc.Inflate(10, 10);
				RectangleF r = m_rectMidtop;
				RectangleF s = m_rectRightbottom;
				RectangleF rcLeftBorder = m_rectBounding;
				RectangleF rcRightBorder = m_rectBounding;
				RectangleF rcTopBorder = m_rectBounding;
				RectangleF rcBottomBorder = m_rectBounding;

				// Enlarged hit boxes: the rotate handle gains 2 on each side and 4 downward, the
				// scale circle 4 on every side; rotate beats scale, scale beats link, link beats
				// context menu.
				r.X -= 2; r.Width += 4; r.Height += 4;
				s.X -= 4; s.Y -= 4; s.Width += 8; s.Height += 8;
				rcRightBorder.X += rcRightBorder.Width - 10; rcRightBorder.Y += 3; rcRightBorder.Width = 14; rcRightBorder.Height -= 6;
				rcBottomBorder.X += 3; rcBottomBorder.Y += rcBottomBorder.Height - 10; rcBottomBorder.Width -= 6; rcBottomBorder.Height = 12;

				if (r.Contains(pt))
				{
					if (m_bCanRotate)
						pos = PointPosition.ppRotate;
				}
				else if (s.Contains(pt))
				{
					if (m_bCanStretch)
						pos = PointPosition.ppScale;
				}
				else if (rc.Contains(pt) && GetLinkTarget().Length > 0)
				{//is in url link rectangle
					pos = PointPosition.ppTargetLink;
				}
				else if (rcContextImage.Contains(pt))
				{//is in context menu rectangle
					pos = SvgElement.PointPosition.ppContextMenu;
				}
				else if (Math.Abs(point.X - m_nXRotateCenter) < 8 && Math.Abs(point.Y - m_nYRotateCenter) < 8)
				{//is in rotatecenter circle
					if (m_bCanRotate)
						pos = PointPosition.ppRotateCenter;
				}
			}
			return pos;
		}
		#endregion

			//===========================selection rectangle operation========
			//约：检查点是不是在对象内部		check if a point is inside the element
			public virtual void CheckPoint(PointF point)
			{
				PointF p = TranslatePointToCenter(point);
				// Stricter than SearchPoint: no 3-unit pull and no inflation, only the bare
				// bounding box in the local frame.
				m_bSelected = m_rectBounding.Contains(p);
			}

		#endregion

		//////////////////元素：移动：
		#region movment related 
			//copy offset to zero, no rotate, no translate
			public virtual bool SvgPanZero(bool bResetRotated)
			{
				// The pivot is saved, then turned into an offset from the drawn center once
				// ResetRotateCenter has moved the center onto the drawn origin, so it can be
				// restored at the same place relative to the shape after the move.
				float xRotateCenter = m_nXRotateCenter;
				float yRotateCenter = m_nYRotateCenter;

				ResetRotateCenter();
				xRotateCenter -= m_nXCenter;
				yRotateCenter -= m_nYCenter;
				// Rotation is kept when bResetRotated is true and cleared when false.
				if (!bResetRotated)
				{
					m_nRotateAngle = 0.0F;
					m_bRotated = false;
				}
				if (m_bTranslated)
				{
					m_nXTranslateDist = 0.0F;
					m_nYTranslateDist = 0.0F;
					m_bTranslated = false;
				}

				//moving to the central of doc
				float doclength = (float)Math.Sqrt(m_rectBounding.Width*m_rectBounding.Width+m_rectBounding.Height*m_rectBounding.Height);
				doclength /= 2;

				float dx = doclength - m_nXCenter;
				float dy = doclength - m_nYCenter;
				SvgPan(dx,dy);

				//for avoid the bug of Windows Control 
				Image image = new Bitmap(2,2);
				Graphics g = Graphics.FromImage(image);
				// A throwaway 2x2 bitmap supplies an identity Graphics for SetRotateCenter, which
				// appends to the existing transform and also calls SvgEnd.
				SetRotateCenter(g,new PointF( xRotateCenter+m_nXCenter, yRotateCenter+m_nYCenter));
				g.Dispose();
				image.Dispose();
				return true;
			}
			//copy offsert to x,y, no rotate and no translate
			public virtual bool SvgPanABS(float xPos, float yPos)
			{
				float dx;
				float dy;
				// The target is compared with the visible center, translation included: center
				// 100, translation 20 and target 150 give dx 30.
				dx = xPos - (m_bTranslated?m_nXCenter+m_nXTranslateDist:m_nXCenter);
				dy = yPos - (m_bTranslated?m_nYCenter+m_nYTranslateDist:m_nYCenter);

				SvgPan(dx,dy);
				return true;
			}
			//move to specified value, no rotate , no translate
			public virtual bool SvgPan(float nDx, float nDy)
			{
				// A locked element keeps its place and returns false; otherwise the pivot moves by
				// the same amount so the rotation stays fixed to the shape.
				if (m_bLockFlag)
					return false;
				m_nXCenter += nDx;
				m_nYCenter += nDy;
				m_nXRotateCenter += nDx;
				m_nYRotateCenter += nDy;
				return true;
			}
			//copy vaule to X, no rotate and translate
			public virtual bool SvgPan0(float nDx, float nDy)
			{
				if (m_bLockFlag)
					return false;
				// Absolute offset from the start-of-edit baseline, so repeated calls during one
				// drag do not accumulate error.
				m_nXCenter = m_nXCenter0 + nDx;
				m_nYCenter = m_nYCenter0 + nDy;
				m_nXRotateCenter = m_nXRotateCenter0 + nDx;
				m_nYRotateCenter = m_nYRotateCenter0 + nDy;
				return true;
			}
			public virtual bool SvgScale(float scaleX, float scaleY)
			{
				return true;
			}
		#endregion
		//////////////////元素：旋转：
		#region rotation related
		public virtual bool SvgStretchInit(PointF point)
		{
			return true;
		}
		public virtual bool SvgStretch(PointF point, Graphics g)
		{
			if (m_bLockFlag)
				return false;
			return true;
		}
		public virtual bool SvgStretch(PointF point)
		{
			// The point is recorded before the lock test, so a locked element still remembers it
			// while refusing the stretch.
			m_ptStretchCurrent = point;
			if (m_bLockFlag)
				return false;
			return true;
		}
		public virtual bool SvgWEStretch(PointF point, Graphics g)
		{
			return true;
		}
		public virtual bool SvgWEStretch(PointF point)
		{
			return true;
		}
		public virtual bool SvgNSStretch(PointF point, Graphics g)
		{
			return true;
		}
		public virtual bool SvgNSStretch(PointF point)
		{
			return true;
		}

		public virtual bool SvgStretch0(double dXref, double dYref)
		{
			return true;
		}
		//rotate to the difference between prevpt and curpt
		public virtual bool SvgPointRotate(PointF ptPrev, PointF ptCur)
		{
			if (m_bLockFlag)
				return false;
			// Both points are measured about the pivot in the already rotated frame; the same
			// rotation cancels in the difference. Example: 10,0 then 0,10 add 90 degrees, while
			// crossing the ±180 line gives a step near 360, which draws the same.
			PointF ptPrevTrans = TranslatePointToRotateCenter(ptPrev);
			PointF ptCurTrans = TranslatePointToRotateCenter(ptCur);

			double dPrevAngle = 0.0;
			double dCurAngle = 0.0;
			dPrevAngle = Math.Atan2(ptPrevTrans.Y, ptPrevTrans.X) * 180 / Math.PI;
			dCurAngle = Math.Atan2(ptCurTrans.Y, ptCurTrans.X) * 180 / Math.PI;
			float nAngleDelta = (float)(dCurAngle - dPrevAngle);
			m_nRotateAngle += nAngleDelta;
			// Angles within 0.1 degree of zero snap to unrotated, and ResetRotate folds the
			// position so the shape stays where it was drawn.
			if (m_nRotateAngle < 0.1 && m_nRotateAngle > -0.1)
			{
				m_bRotated = false;
				ResetRotate();
			}
			else
			{
				m_bRotated = true;
			}
			
			return true;
		}
		/// <summary>
		/// Same angle difference as SvgPointRotate, but only returned; nothing is changed.
		/// </summary>
		public virtual float GetSvgRotateAngle(PointF ptPrev, PointF ptCur)
		{
			PointF ptPrevTrans = TranslatePointToRotateCenter(ptPrev);
			PointF ptCurTrans = TranslatePointToRotateCenter(ptCur);

			double dPrevAngle = 0.0;
			double dCurAngle = 0.0;
			dPrevAngle = Math.Atan2(ptPrevTrans.Y, ptPrevTrans.X) * 180 / Math.PI;
			dCurAngle = Math.Atan2(ptCurTrans.Y, ptCurTrans.X) * 180 / Math.PI;
			float nAngleDelta = (float)(dCurAngle - dPrevAngle);
			return nAngleDelta;
		}
		public virtual float GetSvgRotateDist(PointF ptPrev, PointF ptCur)
		{
			// Difference of distances from the local center rather than the pivot: 30 units out,
			// then 50, gives 20.
			PointF ptPrevTrans = TranslatePointToCenter(ptPrev);
			PointF ptCurTrans = TranslatePointToCenter(ptCur);
			return (float)Math.Sqrt(ptCurTrans.X * ptCurTrans.X + ptCurTrans.Y * ptCurTrans.Y) - 
				(float)Math.Sqrt(ptPrevTrans.X * ptPrevTrans.X + ptPrevTrans.Y * ptPrevTrans.Y);
		}
		public virtual bool SvgRotateToAngle(float angle)
		{
			// Sets the angle outright and ignores the lock; Replay uses this to restore a recorded
			// angle.
			m_nRotateAngle = angle;
			if (m_nRotateAngle < 0.1 && m_nRotateAngle > -0.1)
			{
				m_bRotated = false;
				ResetRotate();
			}
			else
			{
				m_bRotated = true;
			}
			return true;
		}
		public virtual bool SvgAngleRotate0(float nDiffAngle)

		{
			if (m_bLockFlag)
				return false;
			// Baseline plus difference: with a baseline of 30 and a drag difference of 15 the
			// angle becomes 45, however many times this is called during the drag.
			m_nRotateAngle = m_nRotateAngle0 + nDiffAngle;
			if (m_nRotateAngle < 0.1 && m_nRotateAngle > -0.1)
			{
				m_bRotated = false;
				ResetRotate();
			}
			else
			{
				m_bRotated = true;
			}
			return true;
		}
		public virtual bool SvgAngleRotate(float nDiffAngle)
		{
			if (m_bLockFlag)
				return false;
			m_nRotateAngle += nDiffAngle;
			if (m_nRotateAngle < 0.1 && m_nRotateAngle > -0.1)
			{
				m_bRotated = false;
				ResetRotate();
			}
			else
			{
				m_bRotated = true;
			}
			return true;
		}
		public virtual bool SvgRotate0(float nDiffAngle)
		{
			// Same as SvgAngleRotate0 but applied even to a locked element.
			m_nRotateAngle = m_nRotateAngle0 + nDiffAngle;
			if (m_nRotateAngle < 0.1 && m_nRotateAngle > -0.1)
			{
				m_bRotated = false;
				ResetRotate();
			}
			else
			{
				m_bRotated = true;
			}
			return true;
		}
		public virtual bool SvgRotate(float nAngleToRotate)
		{
			return SvgAngleRotate(nAngleToRotate);
		}

		public virtual bool SvgRotateTo(float nAngle)
		{
			return SvgRotateToAngle(nAngle);
		}

		public float Angle
		{
			get{return m_nRotateAngle;}
		}
		#endregion

		//////////////////元素：鼠标按键：
		#region about mouse move and click
		public virtual void FinishEleAttr()
		{
			{
				// Rebuilds the flags from the attributes; only the integer 1 turns a flag on, and
				// order and show mode fall back to 0 when unparsable.
				if(GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrSpecific_Lock) == 1) m_bLockFlag = true;
				else m_bLockFlag = false;
				if(GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrSpecific_HorizFlip) == 1) m_bHorizFlipped = true;
				else m_bHorizFlipped = false;
				if(GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrSpecific_VertFlip) == 1) m_bVertFlipped = true;
				else m_bVertFlipped = false;
				m_nOrderOfShow = GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrProperty_OrderOfShow);
				m_nSpecialShowMode = (SpecialShowMode)GetAttributeIntValue(SvgAttribute.SvgAttributeType.attrProperty_SpecialShowMode);
			}
		}
		//约：鼠标放关闭结束，计算相关参数
		public virtual bool SvgEnd()
		{
			return true;
		}
		/// <summary>
		/// Cancelling restores the flags and show fields from the attributes, discarding changes
		/// made to the fields only.
		/// </summary>
		public virtual bool SvgCancelEnd()
		{
			FinishEleAttr();
			return true;
		}
		#endregion

		//////////////////元素：提取坐标：
		#region translate points
		public virtual PointF TranslatePointToCenterRun(PointF pt)//for guimo curve run.
		{
			float x = 0.0F;
			float y = 0.0F;
			// Converts to the center frame while ignoring rotation; only the center and
			// translation are subtracted.
			float x1 = pt.X - m_nXCenter;
			float y1 = pt.Y - m_nYCenter;
			if (m_bTranslated)
			{
				x1 -= m_nXTranslateDist;
				y1 -= m_nYTranslateDist;
			}
			x = x1;
			y = y1;
			return new PointF(x, y);
		}
		public virtual Point TranslatePointToCenterEx(PointF pt)
		{
			// The fractions are truncated toward zero.
			PointF ptTemp = TranslatePointToCenter(pt);
			return new Point((int)ptTemp.X, (int)ptTemp.Y);
		}
		public virtual PointF TranslatePointToCenter(PointF pt)
		{
			float x = 0.0F;
			float y = 0.0F;
			
			// Inverse of the drawing transform: remove pivot and translation, rotate by minus the
			// angle, then subtract the center's offset. Example: center 100,100, pivot 80,100,
			// angle 90 and page point 80,120 give 0,20, then 20,0 after rotation, then 0,0.
			float x1 = pt.X - m_nXRotateCenter;
			float y1 = pt.Y - m_nYRotateCenter;

			if (m_bTranslated )
			{
				x1 -= m_nXTranslateDist;
				y1 -= m_nYTranslateDist;
			}
			if (m_bRotated)
			{
				double xxx = x1 * Math.Cos(m_nRotateAngle * Math.PI / 180) 
					+ y1 * Math.Sin(m_nRotateAngle * Math.PI / 180);
				double yyy = y1 * Math.Cos(m_nRotateAngle * Math.PI / 180) 
					- x1 * Math.Sin(m_nRotateAngle * Math.PI / 180);
				x = (float)xxx;
				y = (float)yyy;

				x -= (m_nXCenter - m_nXRotateCenter);
				y -= (m_nYCenter - m_nYRotateCenter);
			}
			else
			{
				x = x1 - (m_nXCenter - m_nXRotateCenter);
				y = y1 - (m_nYCenter - m_nYRotateCenter);
			}
			return new PointF(x, y);
		}
		
		public virtual PointF TranslatePointToCenterRaw(PointF pt)
		{
			float x = 0.0F;
			float y = 0.0F;
			
			// Same conversion using the baseline pivot, translation and angle, but the live
			// rotated and translated flags decide which steps apply.
			float x1 = pt.X - m_nXRotateCenter0;
			float y1 = pt.Y - m_nYRotateCenter0;

			if (m_bTranslated)
			{
				x1 -= m_nXTranslateDist0;
				y1 -= m_nYTranslateDist0;
			}
			if (m_bRotated)
			{
				double xxx = x1 * Math.Cos(m_nRotateAngle0 * Math.PI / 180) 
					+ y1 * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
				double yyy = y1 * Math.Cos(m_nRotateAngle0 * Math.PI / 180) 
					- x1 * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
				x = (float)xxx;
				y = (float)yyy;

				x -= (m_nXCenter0 - m_nXRotateCenter0);
				y -= (m_nYCenter0 - m_nYRotateCenter0);
			}
			else
			{
				x = x1 - (m_nXCenter0 - m_nXRotateCenter0);
				y = y1 - (m_nYCenter0 - m_nYRotateCenter0);
			}
			return new PointF(x, y);
		}
		public virtual void SetRotateCenter(Graphics g, PointF pt, bool bCallSvgEnd)
		{
			PointF ptBeforeRotate = new PointF(0.0F, 0.0F);
			PointF ptAfterRotate = new PointF(0.0F, 0.0F);

			PointF[] pt2 = new PointF[1];
			pt2[0].X = pt2[0].Y = 0.0F;
			if (m_bRotated)
			{
				// The transform is appended to whatever the Graphics already holds, so the caller
				// must pass one with an identity transform, like the scratch bitmaps used
				// elsewhere.
				g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter, MatrixOrder.Append);
				g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter, m_nYCenter, MatrixOrder.Append);
			}

			if (m_bTranslated)
			{
				g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
			}
			using (Matrix mtx = g.Transform)
				mtx.TransformPoints(pt2);
			// Page position of the drawn local origin, translation included; the new center is
			// computed so the shape is drawn at this same place.
			ptBeforeRotate = pt2[0];
			g.ResetTransform();
			m_nXRotateCenter0 = m_nXRotateCenter = pt.X;
			m_nYRotateCenter0 = m_nYRotateCenter = pt.Y;

			float xDiffBefore, yDiffBefore;
			float xDiffAfter, yDiffAfter;
			float xDiff, yDiff;

			xDiffBefore = ptBeforeRotate.X - m_nXRotateCenter;
			yDiffBefore = ptBeforeRotate.Y - m_nYRotateCenter;

			if (m_bRotated)
			{
				// Solves for a center that keeps the shape still around the new pivot: rotate the
				// vector from the new pivot to the drawn origin by minus the angle. Example: angle
				// 90, drawn origin 100,100, new pivot 100,80 gives center 120,80.
				double xxx = xDiffBefore * Math.Cos(m_nRotateAngle * Math.PI / 180) 
					+ yDiffBefore * Math.Sin(m_nRotateAngle * Math.PI / 180);
				double yyy = yDiffBefore * Math.Cos(m_nRotateAngle * Math.PI / 180) 
					- xDiffBefore * Math.Sin(m_nRotateAngle * Math.PI / 180);
				xDiffAfter = (float)xxx;
				yDiffAfter = (float)yyy;
			}
			else
			{
				xDiffAfter = xDiffBefore;
				yDiffAfter = yDiffBefore;
			}
			xDiffAfter += m_nXRotateCenter;
			yDiffAfter += m_nYRotateCenter;

			// The translation is now part of the center, so the flag is cleared; the distances
			// themselves are left as they were.
			m_bTranslated = false;

			xDiff = xDiffAfter - m_nXCenter;
			yDiff = yDiffAfter - m_nYCenter;
			// The baselines are updated too, so the next edit starts from this layout.
			m_nXCenter0 = m_nXCenter = xDiffAfter;
			m_nYCenter0 = m_nYCenter = yDiffAfter;
			if (bCallSvgEnd)
				SvgEnd();
		}
		public virtual void SetRotateCenter(Graphics g, PointF pt)
		{
			SetRotateCenter(g, pt, true);
		}
		public virtual PointF TranslatePointToRotateCenter(PointF pt)
		{
			float x = 0.0F;
			float y = 0.0F;
			
			float x1 = pt.X - m_nXRotateCenter;
			float y1 = pt.Y - m_nYRotateCenter;

			if (m_bTranslated)
			{
				x1 -= m_nXTranslateDist;
				y1 -= m_nYTranslateDist;
			}
			if (m_bRotated)
			{
				double xxx = x1 * Math.Cos(m_nRotateAngle * Math.PI / 180) 
					+ y1 * Math.Sin(m_nRotateAngle * Math.PI / 180);
				double yyy = y1 * Math.Cos(m_nRotateAngle * Math.PI / 180) 
					- x1 * Math.Sin(m_nRotateAngle * Math.PI / 180);
				x = (float)xxx;
				y = (float)yyy;
			}
			else
			{
				x = x1;
				y = y1;
			}
			return new PointF(x, y);
		}
		public virtual PointF TranslatePointToRotateCenter0(PointF pt)
		{
			float x = 0.0F;
			float y = 0.0F;
			
			float x1 = pt.X - m_nXRotateCenter0;
			float y1 = pt.Y - m_nYRotateCenter0;

			if (m_bTranslated)
			{
				x1 -= m_nXTranslateDist0;
				y1 -= m_nYTranslateDist0;
			}
			if (m_bRotated)
			{
				double xxx = x1 * Math.Cos(m_nRotateAngle0 * Math.PI / 180) 
					+ y1 * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
				double yyy = y1 * Math.Cos(m_nRotateAngle0 * Math.PI / 180) 
					- x1 * Math.Sin(m_nRotateAngle0 * Math.PI / 180);
				x = (float)xxx;
				y = (float)yyy;
			}
			else
			{
				x = x1;
				y = y1;
			}
			return new PointF(x, y);
		}
		public PointF TranslatePointToPage(PointF pt)
		{
			Matrix m = new Matrix();
			if (m_bRotated)
			{
				m.Translate(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter);
				m.Rotate(m_nRotateAngle, MatrixOrder.Append);
				m.Translate(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
			}
			else
			{
				m.Translate(m_nXCenter, m_nYCenter);
			}

			if (m_bTranslated)
			{
				m.Translate(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
			}
			PointF[] pt1 = new PointF[1];
			pt1[0] = pt;
			m.TransformPoints(pt1);
			return pt1[0];
		}

		//This function is used to update /0 data
		public void ResetRotateCenter()
		{
			// Moves the center and pivot together onto the drawn origin, which leaves the drawing
			// unchanged for the current angle, and copies them to the baselines; angle and
			// translation flags are not changed.
			PointF[] pt2 = new PointF[1];
			Image image = new Bitmap(2,2);
			Graphics g = Graphics.FromImage(image);
			
			if (m_bRotated)
			{
				g.TranslateTransform(m_nXCenter - m_nXRotateCenter, m_nYCenter - m_nYRotateCenter, MatrixOrder.Append);
				g.RotateTransform(m_nRotateAngle, MatrixOrder.Append);
				g.TranslateTransform(m_nXRotateCenter, m_nYRotateCenter, MatrixOrder.Append);
			}
			else
			{
				g.TranslateTransform(m_nXCenter, m_nYCenter, MatrixOrder.Append);
			}
			
			if (m_bTranslated)
			{
				g.TranslateTransform(m_nXTranslateDist, m_nYTranslateDist, MatrixOrder.Append);
			}
			pt2[0].X = pt2[0].Y = 0.0F;
			using (Matrix mtx = g.Transform)
				mtx.TransformPoints(pt2);
			g.ResetTransform();
			g.Dispose();
			image.Dispose();

			m_nXCenter0 = m_nXCenter = pt2[0].X;
			m_nYCenter0 = m_nYCenter = pt2[0].Y;
			m_nXRotateCenter0 = m_nXRotateCenter = pt2[0].X;
			m_nYRotateCenter0 = m_nYRotateCenter = pt2[0].Y;
		}
		
		//for editing,corresponding to svgenderase
		public virtual void ResetRotate()
		{
			// Clears the angle, then folds the old drawn position into the center; the old pivot
			// coordinates are put back, so the pivot stays where it was on the page.
			m_nRotateAngle = 0.0F;
			m_bRotated = false;

			float x = m_nXRotateCenter;
			float y = m_nYRotateCenter;
			ResetRotateCenter();
			m_nXRotateCenter = x;
			m_nYRotateCenter = y;
		}
		//rotate function using transform data
		public virtual void ParseTransformData(string sTransform)
		{
			string szTransform = sTransform;
			szTransform = szTransform.Trim();
			// An empty or blank transform clears the translation and the rotation.
			if (szTransform.Length == 0)
			{
				m_bTranslated = false;

				//for translate only
				m_nXTranslateDist0 = m_nXTranslateDist = 0.0F;
				//for translate only
				m_nYTranslateDist0 = m_nYTranslateDist = 0.0F;
				ResetRotate();
			}
			else
			{	//process elements transforms
				bool HandledTranslate = false;
				bool HandledRotate = false;

				//arguments may also be separated by white space (comma-wsp), and a name may stand
				//apart from its bracket: "rotate (30, 50 50)" is read as "rotate(30,50,50)"
				szTransform = System.Text.RegularExpressions.Regex.Replace(szTransform, @"\s*\(\s*([^)]*?)\s*\)",
					m => "(" + System.Text.RegularExpressions.Regex.Replace(m.Groups[1].Value, @"\s*,\s*|\s+", ",") + ")");
				// After the normalization no spaces remain inside brackets, so splitting on spaces
				// gives one function per piece: "translate(10 20) rotate(30)" splits into two.
				string[] szTransformArray = szTransform.Split(new Char[] {' '});
				foreach (string szTransformTemp in szTransformArray)
				{
					string szTransformTempTrim = szTransformTemp.Trim();
					if (szTransformTempTrim == "")
						continue;
					// Requires a name before the bracket and a closing bracket after it; pieces
					// without both are skipped.
					int nBracketOpen = szTransformTempTrim.IndexOf('(');
					int nBracketClose = szTransformTempTrim.IndexOf(')');
					//SVG 1.1 says:  transform-list: wsp* transforms? wsp*
					//SVG 1.1 says:  transforms: (transform (comma-wsp+ transform)*)
					//tranform: matrix | translate | scale | rotate | skewX | skewY
					if (nBracketOpen > 0 && nBracketClose > nBracketOpen)
					{
						//read function name
						string szFunction = szTransformTempTrim.Substring(0, nBracketOpen);
						szFunction = szFunction.Trim();
						//read function arguments
						string szArg = szTransformTempTrim.Substring(nBracketOpen + 1, nBracketClose - nBracketOpen - 1);
						szArg = szArg.Trim();
						// Ends the argument list with exactly one comma so every value, the last
						// included, can be cut at a comma: "30,50,50" becomes "30,50,50,".
						szArg = szArg.TrimEnd(',');
						szArg += ",";
						//parse rotate()
						if (string.Compare(szFunction,"rotate",true) == 0)
						{
							// Angle, then pivot x and y. Missing values keep their previous
							// setting, so "rotate(30)" keeps the old pivot, and each parsed value
							// is also copied to its baseline.
							HandledRotate = true;
							m_bRotated = true;

							string szValue = "";
							int nCommaIndex = szArg.IndexOf(',');
							if (nCommaIndex >= 0)
							{
								szValue = szArg.Substring(0, nCommaIndex);
								szValue = szValue.Trim();
								if (szValue.Length > 0)
								{
									m_nRotateAngle = SvgDoc.ParseFloat(szValue, localFormatProvider);
									m_nRotateAngle0 = m_nRotateAngle;
								}
								szArg = szArg.Substring(nCommaIndex + 1, szArg.Length - nCommaIndex - 1);
								nCommaIndex = szArg.IndexOf(',');
								if (nCommaIndex >= 0)
								{
									szValue = szArg.Substring(0, nCommaIndex);
									szValue = szValue.Trim();
									if (szValue.Length > 0)
									{
										m_nXRotateCenter = SvgDoc.ParseFloat(szValue, localFormatProvider);
										m_nXRotateCenter0 = m_nXRotateCenter;
									}
									szArg = szArg.Substring(nCommaIndex + 1, szArg.Length - nCommaIndex - 1);
									nCommaIndex = szArg.IndexOf(',');
									if (nCommaIndex >= 0)
									{
										szValue = szArg.Substring(0, nCommaIndex);
										szValue = szValue.Trim();
										if (szValue.Length > 0)
										{
											m_nYRotateCenter = SvgDoc.ParseFloat(szValue, localFormatProvider);
											m_nYRotateCenter0 = m_nYRotateCenter;
										}
									}
								}
							}
						}
						//parse translate()
						else if (string.Compare(szFunction,"translate",true) == 0)
						{
							// Only the live distances are set here, not the baselines; a single
							// value sets x and leaves y as it was.
							HandledTranslate = true;
							m_bTranslated = true;
							string szValue = "";
							int nCommaIndex = szArg.IndexOf(',');
							if (nCommaIndex >= 0)
							{
								szValue = szArg.Substring(0, nCommaIndex);
								szValue = szValue.Trim();
								if (szValue.Length > 0)
								{
									m_nXTranslateDist = SvgDoc.ParseFloat(szValue, localFormatProvider);
								}
								szArg = szArg.Substring(nCommaIndex + 1, szArg.Length - nCommaIndex - 1);
								nCommaIndex = szArg.IndexOf(',');
								if (nCommaIndex >= 0)
								{
									szValue = szArg.Substring(0, nCommaIndex);
									szValue = szValue.Trim();
									if (szValue.Length > 0)
									{
										m_nYTranslateDist = SvgDoc.ParseFloat(szValue, localFormatProvider);
									}
								}
							}
						}
						//parse scale()
						else if (string.Compare(szFunction,"scale",true) == 0)
						{
						}
					}
				}
				// Whatever the string does not mention is cleared, so a transform with only
				// translate() also removes any earlier rotation.
				if (!HandledRotate)
				{
					ResetRotate();
				}
				if (!HandledTranslate)
				{
					m_bTranslated = false;
					//for translate only
					m_nXTranslateDist0 = m_nXTranslateDist = 0.0F;
					//for translate only
					m_nYTranslateDist0 = m_nYTranslateDist = 0.0F;
				}
			}
		}
		public virtual void SetTransformData()
		{
			// Built from the baselines with two decimals and '.' separators: translate first, then
			// rotate. Example: "translate(10.00,20.00)  rotate(30.00,50.00,50.00)". Neither flag
			// set gives an empty transform.
			string szTransform = "";
			if (m_bTranslated)
			{
				szTransform += string.Format("translate({0},{1})  ", 
					m_nXTranslateDist0.ToString("f2",localFormatProvider), 
					m_nYTranslateDist0.ToString("f2",localFormatProvider));
			}
			if (m_bRotated)
			{
				szTransform += string.Format("rotate({0},{1},{2}) ", 
					m_nRotateAngle0.ToString("f2",localFormatProvider), 
					m_nXRotateCenter0.ToString("f2",localFormatProvider), 
					m_nYRotateCenter0.ToString("f2",localFormatProvider));
			}
			szTransform = szTransform.Trim();
			Transform = szTransform;
		}
		#endregion

		//////////////////元素：属性处理：
		#region save to and restore from undo stack
		//约：需要记录的属性用字符串表示
		public virtual string GetModifiableAttributes()
		{
			// Base elements have nothing to snapshot; subclasses return their own attributes as a
			// string for SetModifiableAttributes to restore.
			return "";
		}
		//约：设置需要记录的属性
		public virtual void SetModifiableAttributes(string attrs)
		{
		}
		#endregion

		#region oper replay
		//约：根据操作历史记录生成历史操纵类
		public virtual SvgOperation GetOperation(SvgOperation.OperationType type)
		{
			// Returns null when replay is off. For snapshots SvgEnd runs first so a subclass can
			// commit pending state before its attributes are read; only snapshot and flip are
			// built here, other types need an override.
			if (m_bCanReplay == false)
				return null;
			if (type == SvgOperation.OperationType.OperationType_SnapShot)
			{
				SvgOperationSnapshot oper = new SvgOperationSnapshot(type, this);
				SvgEnd();
				oper.m_strAttributes = GetModifiableAttributes();
				return oper;
			}
			else if (type == SvgOperation.OperationType.OperationType_Flip)
			{
				SvgOperationFlip oper = new SvgOperationFlip(type, this);
				oper.m_bHorizFlipped = m_bHorizFlipped;
				oper.m_bVertFlipped = m_bVertFlipped;
				return oper;
			}
			return null;
		}
		//约：根据一个操作记录历史操作对象
		public virtual void Replay(Panel panel, SvgOperation oper)
		{//update all attribute and coordinates
			// Applies one recorded operation back to the element; a cast to the matching operation
			// subclass is assumed for each type, and the panel is not used by this base version.
			if (m_bCanReplay == false)
				return;
			switch (oper.operationtype)
			{
				case SvgOperation.OperationType.OperationType_SnapShot:
				{
					SvgOperationSnapshot oper3 = (SvgOperationSnapshot)oper;
					SetModifiableAttributes(oper3.m_strAttributes);
					// Once the snapshot is restored, the initial box position is filled if still
					// zero, for example a center of 100,50 and a 40x20 box give 80,40.
					if (m_nInitXPos == 0.0F && m_nInitYPos == 0.0F)
					{
						m_nInitXPos = m_nXCenter - m_rectBounding.Width/2;
						m_nInitYPos = m_nYCenter - m_rectBounding.Height/2;
					}
					break;
				}
				case SvgOperation.OperationType.OperationType_Create:
					IsHorizFliped = false;
					IsVertFliped = false;
					break;
				case SvgOperation.OperationType.OperationType_Move:
				{
					SvgOperationMove oper1 = (SvgOperationMove)oper;
					// Moves by the visible center, so a locked element does not move during
					// replay.
					SvgPanABS(oper1.m_nXCenter, oper1.m_nYCenter);
					break;
				}
				case SvgOperation.OperationType.OperationType_Rotate:
				{					
					SvgOperationRotate oper2 = (SvgOperationRotate)oper;
					m_bRotated = oper2.m_bRotated;
					m_nRotateAngle = oper2.m_nRotateAngle;
					// The flag set just above is recomputed by SvgRotateToAngle from the angle, so
					// an angle within 0.1 of zero still resets the rotation.
					SvgRotateToAngle(m_nRotateAngle);
					break;
				}
				case SvgOperation.OperationType.OperationType_Stretch:
				{
					SvgOperationStretch oper4 = (SvgOperationStretch)oper;
					m_ptStretchCurrent = oper4.point;
					SvgStretch(m_ptStretchCurrent);
					break;
				}
				case SvgOperation.OperationType.OperationType_Flip:
				{
					SvgOperationFlip oper5 = (SvgOperationFlip)oper;
					IsHorizFliped = oper5.m_bHorizFlipped;
					IsVertFliped = oper5.m_bVertFlipped;
					// Applies the flip through the properties so the attributes change too, then
					// blocks the calling thread for 200 milliseconds.
					System.Threading.Thread.Sleep(200);
					break;
				}
			}
		}
		#endregion

		//if the element is a object in the courseware,there are some attributes
		#region object attribute
		public virtual bool SvgMoveHotPoint(PointF pt, bool bNeedTranslate)
		{
			return true;
		}
		public virtual bool SvgReleaseHotPoint()
		{
			return true;
		}
		public virtual bool SvgDown(Point pt)
		{
			return true;
		}
		public virtual bool SvgUp(Point pt)
		{
			return true;
		}
		public virtual bool SvgMove(Point pt)
		{
			return true;
		}
		public virtual bool SvgDoubleClick(Point pt)
		{
			return true;
		}
		public virtual bool SvgDelete()
		{
			return true;
		}
		public virtual bool SvgPaste(Point pt)
		{
			return true;
		}
		// replace during import (server usage mainly)
		public virtual void SvgUpdateAttribute()
		{
		}
		// delete during import (server usage mainly)
		public virtual void CleanupAttribute()
		{
		}
		#endregion

		/// <summary>
		/// A length attribute as a number; empty text is 0.
		/// </summary>
		protected static float ParseLength(string value)
		{
			// Empty text gives 0; the value must not be null, since its length is read first.
			return value.Length > 0 ? SvgDoc.ParseFloat(value, localFormatProvider) : 0;
		}

		/// <summary>
		/// The selection marks of a shape drawn as a box of the given size about its centre.
		/// </summary>
		protected void SetBoxMarks(float width, float height)
		{
			// All four rectangles are in the local frame centered on the origin. Example: a 40x20
			// box with radius 6 and circle height 20 gives bounds -20,-10; the rotate handle at
			// -6,-42, 12 square, ending 20 above the box; the scale circle just outside the
			// bottom-right corner; the link square just inside the bottom-left corner.
			m_rectBounding = new RectangleF(-width / 2, -height / 2, width, height);
			m_rectMidtop = new RectangleF(-m_nRotateCircleRadius, -m_nRotateCircleHeight - 2 * m_nRotateCircleRadius - height / 2, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			m_rectRightbottom = new RectangleF(width / 2, height / 2, 2 * m_nRotateCircleRadius, 2 * m_nRotateCircleRadius);
			m_rectLink = new RectangleF(-width / 2, height / 2 - m_nLinkRectangleLen, m_nLinkRectangleLen, m_nLinkRectangleLen);
		}

		/// <summary>
		/// Keeps the current place as the start of the next edit and writes a box of the given size
		/// about the centre back into the x, y, width and height attributes, with the transform.
		/// </summary>
		protected void WriteBox(float width, float height)
		{
			// The baselines must be copied before SetTransformData, which writes them rather than
			// the live values.
			m_nXCenter0 = m_nXCenter;
			m_nYCenter0 = m_nYCenter;
			m_nXRotateCenter0 = m_nXRotateCenter;
			m_nYRotateCenter0 = m_nYRotateCenter;
			m_nRotateAngle0 = m_nRotateAngle;
			// X and Y are the box's top-left around the center in page units, before rotation,
			// which the transform carries: center 100,50 and size 40x20 give "80.00" and "40.00".
			SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_X, (m_nXCenter - width / 2).ToString("f2", localFormatProvider));
			SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Y, (m_nYCenter - height / 2).ToString("f2", localFormatProvider));
			SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Width, width.ToString("f2", localFormatProvider));
			SetAttributeValue(SvgAttribute.SvgAttributeType.attrSpecific_Height, height.ToString("f2", localFormatProvider));
			SetTransformData();
		}

		public static float m_nXDiff = 0.0F;
		/// <summary>
		/// One writable copy of the invariant number format shared by every element, so numbers are
		/// always written and parsed with '.' as the decimal separator; a change to it affects
		/// every element.
		/// </summary>
		public static NumberFormatInfo localFormatProvider = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();
	}
	#endregion
}
