using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using CyveDex.Channels;

namespace CyveDex.Controls
{
	/// <summary>
	/// ValueChangedEventArgs are the args for value change events
	/// </summary>
	public delegate void ValueChangedEventHandler( object sender, CyveDex.Values.Value newVal );

	/// <summary>
	/// DisplayUpdateEventHandler are the args for Display change events (request to redraw or
	/// update sub-accelerator values)
	/// </summary>
	public delegate void DisplayUpdateEventHandler( object source, DisplayUpdateMode type );

	/// <summary>
	/// Description of Border behaviour
	/// </summary>
	public enum BorderStyles
	{
		/// <summary>
		/// None - use this for no border
		/// </summary>
		None,

		/// <summary>
		/// Raised - use this to give the appearance of a raised button
		/// </summary>
		Raised,

		/// <summary>
		/// Indented - use this to give the appearance of a Indented button
		/// </summary>
		Indented,

		/// <summary>
		/// Edit Box - use this to give the appearance of a editable textbox
		/// </summary>
		EditBox,

		/// <summary>
		/// Flat - use this to give the appearance of a flat black border
		/// </summary>
		Flat,

		/// <summary>
		/// Shaded - use this to give the appearance of a shaded border
		/// </summary>
		Shaded,

		/// <summary>
		/// Shaded with an inset - use this to give the appearance of a shaded border
		/// </summary>
		ShadedWithInset,

		/// <summary>
		/// Rounded - use this for a rounded border (when used in conjunction with Shape.RoundedRectangle)
		/// </summary>
		Rounded,

		/// <summary>
		/// Rounded with an inset - use this for a rounded border (when used in conjunction with Shape.RoundedRectangle)
		/// </summary>
		RoundedWithInset
	};

	/// <summary>
	/// The gauge Borderstlye enum
	/// </summary>
	public enum BorderType
	{
		/// <summary>
		/// None - use this for no border
		/// </summary>
		None,

		/// <summary>
		/// Raised - use this to give the appearance of a raised button
		/// </summary>
		Raised,

		/// <summary>
		/// Indented - use this to give the appearance of a Indented button
		/// </summary>
		Indented,

		/// <summary>
		/// Edit Box - use this to give the appearance of a editable textbox
		/// </summary>
		EditBox,

		/// <summary>
		/// Flat - use this to give the appearance of a flat black border
		/// </summary>
		Flat,

		/// <summary>
		/// Shaded - use this to give the appearance of a shaded border
		/// </summary>
		Shaded,

		/// <summary>
		/// Shaded with an inset - use this to give the appearance of a shaded border
		/// </summary>
		ShadedWithInset,

		/// <summary>
		/// Rounded - use this for a rounded border (when used in conjunction with Shape.RoundedRectangle)
		/// </summary>
		Rounded,

		/// <summary>
		/// Rounded with an inset - use this for a rounded border (when used in conjunction with Shape.RoundedRectangle)
		/// </summary>
		RoundedWithInset
	};

	/// <summary>
	/// When redrawing - specify whether to redraw or just update position of sub-accelerator
	/// </summary>
	public enum DisplayUpdateMode
	{
		/// <summary>
		/// Update - update position of sub-accelerator (no redraw)
		/// </summary>
		Update,

		/// <summary>
		/// Redraw - redraw the Gauge (no sub-accelerator updates)
		/// </summary>
		Redraw
	}

	/// <summary>
	/// All accelerators can support Solid, Segmented and Permanent fills
	/// </summary>
	public enum FillStyles
	{
		/// <summary>
		/// Solid - Fill from the Minimum to the current value (solid block of fill colour)
		/// </summary>
		Solid,

		/// <summary>
		/// Segmented - Fill the visible portion of the accelerator (solid block of fill colour)
		/// </summary>
		Segmented,

		/// <summary>
		/// Permanent - Fill from 'FillStart' position to 'FillFinish' position (if fill 
		/// is enabled) as a permanent, non moving, fill.
		/// </summary>
		Permanent,

		/// <summary>
		/// Optionally, you can start a segmented fill from the minimum value of the channel
		/// </summary>
		SegmentedFromMinimum
	}

	/// <summary>
	/// Description of Range behaviour
	/// </summary>
	public enum NeedleRangeSources
	{
		/// <summary>
		/// Self - use this whne you want to (optionally) set the Needle.Minimum and Needle.Maximum values directly
		/// </summary>
		Self,

		/// <summary>
		/// Source - use this when you want the range to be taken from the Minimum and Maximum values of the source
		/// </summary>
		Source,

		/// <summary>
		/// Scale - use this when you want the min and max values to be the min and max values of the scale.  Best
		/// for connecting to a channel with an undefined range
		/// </summary>
		Scale
	};

	/// <summary>
	/// Where should the marks be placed 
	/// </summary>
	public enum ScaleMarkPositions
	{
		/// <summary>
		/// Inside - put marks inside the scale
		/// </summary>
		Inside,

		/// <summary>
		/// Outside - put marks outside the scale 
		/// </summary>
		Outside,

		/// <summary>
		/// On - put marks on the scale
		/// </summary>
		On
	};

	/// <summary>
	/// Scale orientations
	/// </summary>
	public enum ScaleOrientations
	{
		/// <summary>
		/// Draw the gauge horizontally (left to right)
		/// </summary>
		Horizontal = 0,

		/// <summary>
		/// Draw the gauge vertically (bottom to top)
		/// </summary>
		Vertical = 1,

		/// <summary>
		/// Draw the gauge circularly (e.g. a non-complete clock face)
		/// </summary>
		Circular = 2
	};


	/// <summary>
	/// Shapes we can draw
	/// </summary>
	public enum Shapes
	{
		/// <summary>
		/// Draw a square
		/// </summary>
		Rectangle,

		/// <summary>
		/// Draw a rounded square
		/// </summary>
		RoundedRectangle,

		/// <summary>
		/// Draw an Ellipse of circle (we ensure it's always a circle)
		/// </summary>
		Ellipse
	}

	/// <summary>
	/// What direction should gauge text be displayed in?
	/// </summary>
	public enum TextOrientations
	{
		/// <summary>
		/// Draw text horizontally (left to right)
		/// </summary>
		Right = 0,

		/// <summary>
		/// Draw text vertically (top to bottom)
		/// </summary>
		Down = 1,

		/// <summary>
		/// Draw text horizontally (right to left)
		/// </summary>
		Left = 2,

		/// <summary>
		/// Draw text vertically (bottom to top)
		/// </summary>
		Up = 3
	};

	/// <summary>
	/// Threshold mark styles enum.  A Triangle, a Line or a Circle
	/// </summary>
	public enum ThresholdMarkStyles
	{
		/// <summary>
		/// The triangle shaped threshold mark
		/// </summary>
		Triangle = 0,

		/// <summary>
		/// The 'line' marker.
		/// </summary>
		Line = 1,

		/// <summary>
		/// The circular marker.
		/// </summary>
		Circle = 2
	};

	/// <summary>
	/// How quickly does the gauge update
	/// </summary>
	public enum UpdateSpeeds
	{
		/// <summary>
		/// Don't update as quickly
		/// </summary>
		Slow = 0,

		/// <summary>
		/// Update as quickly as possible
		/// </summary>
		Fast = 1
	}
}
