/*
 * A base WinForms user control that paints a background and a configurable border on a
 * rectangular, rounded or elliptical window, and defers most redraws to two shared update pools.
 * Property setters record state and call AddToQueue, which under queueLock adds the dirty area to
 * ClipRegion and subscribes UpdateProc once to the fast or slow pool. When the pool fires,
 * UpdateProc unsubscribes, takes and empties that area, and repaints it through a clipped Graphics
 * under lock(this). It then runs deferred layout and visibility changes on the UI thread. Repaint
 * is virtual, so derived controls draw their content after the base fill and border.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CyveDex.Controls
{
     /// <summary>
    /// Base class for all external controls
    /// </summary>
    [Reference(ProjectNumber = "P9790", ProjectName = "CyveDex")]
    [ChangeRecord("1.0", "01 01 2003", "P. Developer", "Original version")]
    [ChangeRecord("2.0.1.0", "19 04 2007", "P. Developer", "Fixed deadlock when adding a trace (continued).")]
    [Copyright("Copyright 2003-2007 CyveDex Ltd.")]
	public class Control: System.Windows.Forms.UserControl, IConnectable
	{
        #region Construction

        /// <summary>
        /// Sets up the default look of the control and its update queue handler
        /// </summary>
        public Control()
        {
            // The designer hook only assigns the control name, so the real defaults are all set by
            // the lines that follow.
            InitializeComponent();

            // The delegate is kept in a field so SetToolTipText can post itself back to the UI
            // thread with BeginInvoke when called from another thread.
            setToolTipText = new SetToolTipTextDelegate(SetToolTipText);
            // Repaint fills the background with this cached brush. OnBackColorChanged replaces it
            // whenever BackColor changes, so it never keeps an old colour.
            backBrush = new SolidBrush(BackColor);

            toolTip = new System.Windows.Forms.ToolTip();
            // ShowAlways lets the tip appear even when the form holding the control is not the
            // active window.
            toolTip.ShowAlways = true;

            this.AllowDrop = true;
            this.ResizeRedraw = true;
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint with no
            // separate background erase, and DoubleBuffer draws it off-screen first, which avoids
            // flicker from the fill-then-border sequence in Repaint.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // UpdateStyles makes the style bits just set take effect on the control.
            this.UpdateStyles();

            // A single handler instance is kept so that every -= on a pool removes exactly the
            // delegate an earlier += added.
            hdlr = new EventPool.UpdateEventHandler(UpdateProc);
            updateSpeed = UpdateSpeeds.Fast;
            pool = fastPool;
            // inQueue records whether hdlr is currently subscribed to pool; false means the
            // control is in neither pool yet.
            inQueue = false;

            borderType = BorderType.Raised;
            // A value of 0.1 is read as a proportion by BorderWidthPixels: 10% of the smaller
            // client dimension, at least one pixel.
            borderWidth = 0.1;
            borderColor = Color.LightSteelBlue;
            shape = Shapes.Rectangle;
            // displayRect starts as the whole client area and only shrinks when
            // CalculateDisplayRectangle is run.
            displayRect = this.ClientRectangle;
            cornerRadius = 20;
            toolTipText = "";
            resized = true;
            // Starting with needFullRedraw true makes the first queued pass fill the background
            // and draw the border.
            needFullRedraw = true;
        }

        #endregion

   // Overrides inherited from System.Windows.Forms.Control
        #region Overrides inherited from System.Windows.Forms.Control

        #region IDisposable Members

        /// <summary>
        /// Clean up code for all UserControls
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed resources are released only on the explicit Dispose path; the finaliser path
            // skips straight to the base call.
            if( disposing )
            {
                // The inQueue check and the unsubscription are done together under queueLock.
                // Without the removal, the shared static pool would keep calling UpdateProc on
                // this disposed control.
                lock(queueLock) 
                {
// remove self from update queue
                    if( inQueue == true )
                    {
                        pool.UpdateEvent -= hdlr;
                    }
                } // lock

// dispose of any resources in use
                backBrush.Dispose();
                // The brush and tooltip are owned by this instance and were created in the
                // constructor or OnBackColorChanged.
                toolTip.Dispose();

                if(components != null)
                {
                    components.Dispose();
                }
            }
            // The base dispose runs under the same lock that UpdateProc, OnPaint and Repaint hold
            // while drawing, so the window handle is not torn down part-way through a paint.
            lock (this)
            {
                base.Dispose( disposing );
            }
        }

        #endregion

        #region Designer hooks for adding sub-controls

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "Control";
        }
        #endregion
    
        #region Accessibility and general colour stuff

        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false)]
        public new Control.ControlCollection Controls
		{
			get
			{
                // The override returns the base collection unchanged; Browsable(false) only hides
                // it from the property grid.
                return base.Controls;
			}
		}
 
        /// <summary>
        /// By the designer's ShouldSerialize naming convention, returning false stops the designer
        /// writing the Controls collection into generated code.
        /// </summary>
        private bool ShouldSerializeControls()
        {
            return false;
        }

        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false), Category("Accessibility")]
        public new string AccessibleDescription
        {
            // This and the other accessibility properties pass straight through to the base
            // values; the new declarations exist to carry Browsable(false) and hide them in the
            // designer.
            get
            {
                return base.AccessibleDescription;
            }
            set
            {
                base.AccessibleDescription = value;
            }
        }
        
        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false), Category("Accessibility")]
        public new string AccessibleName
        {
            get
            {
                return base.AccessibleName;
            }
            set
            {
                base.AccessibleName = value;
            }
        }

        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false), Category("Accessibility")]
        public new AccessibleRole AccessibleRole 
        {
            get
            {
                return base.AccessibleRole;
            }
            set
            {
                base.AccessibleRole = value;
            }
        }
       
        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false), Category("Appearance")]
        public override Cursor Cursor 
        { // not relevant to controls
            get
            {
                // Pass-through to the base cursor; only the designer visibility changes.
                return base.Cursor;
            }
            set 
            {
                base.Cursor = value;
            }
        }
        
        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false), Category("Data")]
        public new ControlBindingsCollection DataBindings 
        {   // not relevant to controls
            get
            {
                // Read-only pass-through; bindings added through the base collection still work,
                // the property is just hidden in the designer.
                return base.DataBindings;
            }
        }
       
        /// <summary>
        /// Make Control inaccessible to design time code
        /// </summary>
        [Browsable(false), Category("Data")]
        public new object Tag 
        {  // not relevant to controls
            get 
            {
                // Pass-through to the base Tag, hidden from the property grid.
                return base.Tag;
            }
            set 
            {
                base.Tag = value;
            }
        }

        /// <summary>
        /// Unlike the hidden members around it, Name is shown in the property grid under the
        /// Control category.
        /// </summary>
        [Browsable(true), Category("Control")]
        public new string Name 
        {  
            get
            {
                return base.Name;
            }
            set 
            {
                base.Name = value;
            }
        }

        [Browsable(false)]
        public override bool AutoScroll 
        {
            get
            {
                // The getter is fixed at false and the setter discards its value, so scrolling can
                // never be switched on through this property.
                return false;
            }
            set 
            {
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Size AutoScrollMargin 
        {
            get
            {
                return base.AutoScrollMargin;
            }
            // Assignments are dropped, and DesignerSerializationVisibility.Hidden stops the
            // designer writing a value back.
            set 
            {
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Size AutoScrollMinSize 
        {
            get
            {
                return base.AutoScrollMinSize;
            }
            // As with AutoScrollMargin, the getter reports the base value while the setter ignores
            // its input.
            set 
            {
            }
        }

        [Browsable(false)]
        public new DockPaddingEdges DockPadding 
        {
            get
            {
                // Read-only here, so dock padding cannot be set through this class's public
                // surface.
                return base.DockPadding;
            }
        } 
                  
        [Browsable(false)]
        public new ImeMode ImeMode 
        {
            get
            {
                // Always reports ImeMode.Disable, and the setter ignores its value.
                return ImeMode.Disable;
            }
            set 
            {
            }
        }

        [Browsable(false)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            // Assignments through this property are dropped, so Repaint's solid fill is the
            // background a caller sees.
            set
            {
            }
        }

        public override Color BackColor 
        {
            get 
            {
                return base.BackColor;
            }
            set 
            {
                // Setting the base value first raises OnBackColorChanged when the colour actually
                // differs, which rebuilds backBrush before the repaint below is queued, so the
                // fill uses the new colour. The queued repaint goes to the fast pool.
                base.BackColor = value;

// force repaint with new colours
                AddToQueueImmediate(this.ClientRectangle);
            } 
        } // BackColor property

        #endregion

        #region Display rectangle

        /// <summary>
        /// Cached inner drawing area, read by DisplayRectangle, ScaleX, ScaleY, SetDisplayRegion
        /// and UnscaleAngle.
        /// </summary>
        protected Rectangle displayRect;

        /// <summary>
        /// Area available for drawing inside the border
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                // Returns the cached field rather than recomputing it, so it equals
                // ClientRectangle until CalculateDisplayRectangle has run.
                return displayRect;
            }
        }
        #endregion        
        #endregion  // Overrides inherited from System.Windows.Forms.Control

	// Border attributes

        #region Border Style (deprecated)

        /// <summary>
        /// replaces stupid .NET style name: Control.BorderType must be used instead
        /// </summary>
        [Browsable(false), Category("Control"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Description("Gets or Sets the style of the Control's Border")]
        public new BorderStyles BorderStyle 
        { 
            get
            {
                // Both directions cast through the underlying integer, so BorderStyles and
                // BorderType must keep matching numeric values. The setter writes the field only;
                // it neither queues a repaint nor raises PropertyChanged.
                return (BorderStyles)borderType;
            }
            set 
            {
                borderType = (BorderType)value;
            }
        } 
        #endregion

        [Category("Control"), DefaultValue(BorderType.Raised),
		Description("Gets or Sets the type of the Control's Border")]
		public virtual BorderType BorderType 
		{ 
			get
			{
				return borderType;
			}
			set 
			{
                // Only a real change does anything: the field is stored, a full redraw (background
                // and border) is queued, then PropertyChanged is raised. The same pattern is used
                // by BorderColor, BorderWidth and CornerRadius.
                if( borderType != value ) 
                {
				    borderType = value;
                    AddToQueue(true);
                    OnPropertyChanged("BorderType");
                }
            } 
		} 

        /// <summary>
        /// Defines the colour used for the border
        /// </summary>
        [Category("Control"), Description("Gets or Sets the Color of the Control's Border")]
        public virtual Color BorderColor 
        { 
			get
			{
				return borderColor;
			}
			set 
            {
                if( borderColor != value ) 
                {
                    borderColor = value;
                    AddToQueue(true);
                    OnPropertyChanged("BorderColor");
                }
            } 
        }

        /// <summary>
        /// ShouldSerializeBorderColor and ResetBorderColor follow the designer convention for a
        /// default that cannot be written as a DefaultValue constant. Reset assigns the field
        /// directly, so it neither queues a repaint nor raises PropertyChanged.
        /// </summary>
        private bool ShouldSerializeBorderColor()
        {
            return borderColor != Color.LightSteelBlue;
        }

        public void ResetBorderColor()
        {
            borderColor = Color.LightSteelBlue;
        }

        /// <summary>
        /// Values up to 0.5 are proportions of the control size, and values of 1 or more are pixel
        /// counts; the setter forces everything into one of these two ranges.
        /// </summary>
        [Category("Control"), DefaultValue(0.1),
		Description("Gets or Sets the width of the Control's Border: 0 - 0.5 as proprtion of width of control, or >= 1 as a number of pixels")]
        public virtual double BorderWidth 
        { 
			get
			{
				return borderWidth;
			}
			set 
            {
                // The test compares the incoming value before clamping. For example, 0.7 passes it
                // even when the width is already 0.5, and it is then clamped back to 0.5.
                if( borderWidth != value ) 
                {
                    if( value < 0.0 ) 
                    {
                        value = 0.0;
                    }
                    // Worked clamps: -3 becomes 0; 0.7 becomes 0.5; 3.8 truncates to 3; exactly
                    // 1.0 is kept and means one pixel, because BorderWidthPixels treats anything
                    // above 0.5 as pixels.
                    if( value > 0.5 && value < 1.0 ) 
                    {
                        value = 0.5;
                    }
                    if( value > 1.0 ) 
                    { // 
                        value = (int)value;
                    }
				    borderWidth = value;	

                    AddToQueue(true);
                    OnPropertyChanged("BorderWidth");
                }
            } 
        }
		

        [Category("Control"), DefaultValue(""),
		Description("Gets or Sets the Tool Tip Text that appears when hovering over the control")]
		public virtual string ToolTipText 
		{ 
			get
			{
				return toolTipText;
			}
			set 
			{
                if( toolTipText != value ) 
                {
				    toolTipText = value;
				    // The field is updated on the calling thread, but the tooltip itself may only
				    // be changed on the UI thread, so SetToolTipText handles the hand-off.
				    SetToolTipText(toolTipText);
                    OnPropertyChanged("ToolTipText");
                }
            } 
        }

        private void SetToolTipText(string text) 
        {
            // From a non-UI thread the call is posted with BeginInvoke and returns without
            // waiting. The posted call re-enters here on the UI thread, where InvokeRequired is
            // false and the tooltip is set.
            if (this.InvokeRequired) 
            {
                object[] args   = {text};
                this.BeginInvoke(setToolTipText, args);
                return;
            }

            toolTip.SetToolTip(this, text);
        }
    
        [Category("Control"), DefaultValue(UpdateSpeeds.Fast),
		Description("Gets or Sets the rate at which the Control redraws")]
		public virtual UpdateSpeeds UpdateSpeed 
		{ 
			get
			{
				return updateSpeed;
			}
			set 
            {
                // Switching speed moves the control between pools under queueLock: it leaves the
                // old pool if queued, picks the new pool, then re-queues. The nested lock inside
                // AddToQueue is fine because C# locks are re-entrant on the same thread.
                if( updateSpeed != value ) 
                {
                    lock(queueLock) 
                    {
                        updateSpeed = value;
                        if( inQueue == true )
                        {
                            pool.UpdateEvent -= hdlr;
                            inQueue = false;
                        }
                        pool = (updateSpeed == UpdateSpeeds.Fast) ? fastPool : slowPool;
                        // Re-queueing adds the whole client area without forcing a full redraw, so
                        // changing speed always schedules a content repaint on the new pool while
                        // the control is visible.
                        AddToQueue(false);
                    } // lock
                    OnPropertyChanged("UpdateSpeed");
                }
            } 
        }

        [Category("Control"), DefaultValue(Shapes.Rectangle),
		Description("Gets or sets the Shape of the Control (Rectangle, Rounded Rectangle, Ellipse)")]
		public virtual Shapes Shape 
		{ 
			get
			{
				return shape;
			}
			set 
            {
                if( shape != value ) 
                {
                    // Shape changes happen under lock(this) so a paint in progress never sees the
                    // shape and window region out of step. The redraw goes through the normal
                    // Invalidate path rather than the update pools.
                    lock( this ) 
                    {
                        shape = value;
                        SetWindowRegion();
                        this.Invalidate();
                        OnPropertyChanged("Shape");
                    }
                }
            } 
        }


        [Category("Control"), DefaultValue(20),
		Description("Gets or Sets the Corner radius (in pixels) of the RoundedRectangle Shape")]
		public virtual int CornerRadius 
		{ 
			get
			{
				return cornerRadius;
			}
			set 
			{
                // Only the rounded rectangle uses the radius (CalculateShapePath ignores it for
                // ellipses), so only that shape needs its window region rebuilt.
                if( cornerRadius != value ) 
                {
				    cornerRadius = value;

                    if( shape == Shapes.RoundedRectangle )
                    {
                        SetWindowRegion();
                    }

                    AddToQueue(true);
                    OnPropertyChanged("CornerRadius");
                }
            } 
        }

        #region Update and display content

        /// <summary>
        /// Add control to adjust over time queue and force full redraw if required
        /// </summary>
        /// <param name="FullRedraw">true: fill backcolour and redraw border</param>
        protected void AddToQueue( bool FullRedraw )
        {
            // Nothing is recorded for a hidden control, not even the dirty area.
            if( this.Visible == false )
            {
                return;
            }

            lock( queueLock )
            {
                // The flag is only ever raised here, never cleared, so a pending full-redraw
                // request survives later partial requests until Repaint or UpdateProc clears it.
                if( FullRedraw == true ) 
                {
                    needFullRedraw = true;
                }
 
                // The whole client area is added to the pending clip, so this overload always
                // repaints everything, with or without the border.
                ClipRegion.Union(this.ClientRectangle);
                AddToQueueInternal();
            } // lock
        }

        private void AddToQueueInternal()
        {
            // The caller must hold queueLock. The inQueue test stops a second subscription, which
            // would make the pool call UpdateProc twice per cycle.
            if( inQueue == false )
            {
                inQueue = true;
                pool.UpdateEvent += hdlr;
            }
        }

        private void AddToFastQueueInternal()
        {
            // A control not yet queued joins the fast pool directly, whatever its UpdateSpeed.
            if( inQueue == false )
            {
                inQueue = true;
                pool = fastPool;
                pool.UpdateEvent += hdlr;
                return;
            }

// is in update queue - is it in the fast queue?
            if( pool != fastPool ) 
            {
                pool.UpdateEvent -= hdlr;
                pool = fastPool;
                pool.UpdateEvent += hdlr;
            }
        }

        /// <summary>
        /// Add control to adjust over time queue and refresh region if required
        /// </summary>
        /// <param name="region">invalid region to refresh</param>
        protected void AddToQueue( Region region )
        {
            if( this.Visible == false )
            {
                return;
            }

            lock( queueLock )
            {
                // Unlike AddToQueue(bool), the region and rectangle overloads always request a
                // full redraw of the area they add.
                needFullRedraw = true;
                ClipRegion.Union(region);
                AddToQueueInternal();
            } // lock
        }

        /// <summary>
        /// Add control to adjust over time queue and refresh window rectangle if required
        /// </summary>
        /// <param name="rect">invalid rectangle to refresh</param>
        protected void AddToQueue( Rectangle rect )
        {
            if( this.Visible == false )
            {
                return;
            }

            lock( queueLock )
            {
                needFullRedraw = true;
                ClipRegion.Union(rect);
                AddToQueueInternal();
            } // lock
        }
        /// <summary>
        /// Add control to fast adjust over time queue and refresh window rectangle immediately (added to head of queue).
        /// </summary>
        /// <param name="rect">invalid rectangle to refresh</param>
        protected void AddToQueueImmediate( Rectangle rect )
        {
            if( this.Visible == false )
            {
                return;
            }

            lock( queueLock )
            {
                // Same as AddToQueue(Rectangle), but the pass is run from the fast pool even for a
                // control set to the slow speed.
                needFullRedraw = true;
                ClipRegion.Union(rect);
                AddToFastQueueInternal();
            } // lock
        }

        /// <summary>
        /// Callback routine used by the async queue manager pool to update the display.
        /// </summary>
        protected virtual void UpdateProc()
        {
            Region region;
            bool requeue = false;
            Graphics g = null;
            
            // The queue side is settled under queueLock before any drawing: mark not queued, leave
            // the pool, and restore pool from updateSpeed to undo any temporary move by
            // AddToQueueImmediate.
            lock( queueLock )
            {
                inQueue = false;
                try 
                {
                    pool.UpdateEvent -= hdlr;
                    pool = (updateSpeed == UpdateSpeeds.Fast) ? fastPool : slowPool;
                }
                catch( Exception ) 
                {
                    // If unsubscribing throws, pool is still reset so the control's pool matches
                    // its speed.
                    pool = (updateSpeed == UpdateSpeeds.Fast) ? fastPool : slowPool;
                } 
                // The pending area is snapshotted and emptied in the same lock. Anything queued
                // while this pass paints then collects into a fresh area and a fresh subscription.
                // For example, if B is queued during the paint of A, B is painted on the next
                // pass.
                region = (Region)ClipRegion.Clone();
                ClipRegion.MakeEmpty();
            } // lock


            // Without a window handle there is nothing to draw on; the snapshot is dropped and not
            // re-queued.
            if( this.IsHandleCreated == false )
            {
                region.Dispose();
                return;
            }

// as redraw can occur at any time, stop access to control properties whilst doing it
            lock( this )
            {   
                // The handle is checked again inside lock(this) because Dispose takes the same
                // lock and may have destroyed the handle between the first check and this point.
                if( this.IsHandleCreated == true )
                { // only way to access invalid rectangle is through Graphics object !!!
                    try 
                    {
                        g = this.CreateGraphics();
                        region.GetBounds(g);
                        // Repaint fills the whole ClientRectangle, but with this clip only the
                        // pixels in the dirty area change.
                        g.Clip = region;    // constrain drawing to just this area

                        Repaint(needFullRedraw, g);
                        // Clearing the flag after drawing means requests raised during this pass
                        // that set it again are lost only if they came before Repaint read it.
                        needFullRedraw = false;

                        g.Flush();
                    }
                    catch( Exception exp ) 
                    {
                        // On failure, the message is traced and the control is scheduled for
                        // another pass instead of the exception reaching the pool thread.
                        requeue = true;
                        Trace.WriteLine(exp.Message, "UpdateProc exception");
                   }
                    finally
                    {
                        // The Graphics is released on the error path too.
                        if( g != null )
                        {
                            g.Dispose();
                        }
                    }
                }
            } // lock
            // The Graphics took its own copy of the clip, so this pass's region is done with.
            region.Dispose();
            if( requeue == true )
            {
                lock( queueLock )
                {
                    // The retry rejoins whichever pool was restored above under queueLock.
                    inQueue = true;
                    pool.UpdateEvent += hdlr;
                }
            }

// perform any queued layout
            if( layoutNeeded == true )
            {
                // InvokePerformLayout only sets the flag; the layout runs here, synchronously on
                // the UI thread, so this pool thread waits until it completes.
                this.Invoke(new MethodInvoker(this.PerformLayout));
                layoutNeeded = false;
            }

// perform any queued updates
            if( updates.SetNeeded == true )
            {
                Trace.WriteLineIf(traceSwitch.TraceVerbose, "Updates Invoke", Name);
                // Deferred property changes, so far only visibility from SetVisibleCore, are
                // applied on the UI thread and this thread waits for them.
                this.Invoke(new MethodInvoker(PerformUpdates));
                updates.SetNeeded = false;
            }
        }

        /// <summary>
        /// Performs updates from update proc.
        /// </summary>
        private void PerformUpdates()
        {
            // Called on the UI thread through Invoke. It calls base.SetVisibleCore directly so the
            // recorded value is applied without going through this class's deferral logic again.
            if( updates.SetVisible == true )
            {
                Trace.WriteLineIf(traceSwitch.TraceVerbose, "Updates Invoke Visible: " + updates.Visible, Name);
                base.SetVisibleCore(updates.Visible);
                updates.SetVisible = false;
            }

        }

        protected void InvokePerformLayout()
        {
            // Only records the request; the layout runs at the end of the next UpdateProc, so it
            // waits until something queues the control.
            layoutNeeded = true;
        }

        /// <summary>
        /// Optimised to just work on the clip region
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The Windows paint path always draws background and border; e.Graphics is already
            // clipped to the invalidated area. Holding lock(this) keeps it from overlapping a pass
            // run by UpdateProc.
            lock( this ) 
            {
                base.OnPaint(e);
                Repaint(true, e.Graphics);
            }
        }

        /// <summary>
        /// Repaint the current clipped region.  Fills background and redraws border if required, then calls
        /// PaintData to do actual control drawing.
        /// </summary>
        /// <param name="FullRedraw">True to redraw background</param>
        /// <param name="g">Clipped graphics display</param>
        public virtual void Repaint( bool FullRedraw, Graphics g )
        {
            // Re-entering lock(this) is fine when called from OnPaint or UpdateProc, which already
            // hold it. An override that calls this first draws its own content on top of the fresh
            // background and border.
            lock( this ) 
            {
                // Smoothing is switched off so the border bands and bevels keep hard pixel edges.
                g.SmoothingMode = SmoothingMode.None;

                if( FullRedraw == true ) 
                { 
                    needFullRedraw = false;
                    g.FillRectangle( backBrush, ClientRectangle );

                    DrawBorder(g);
                }
            } // lock
        }

        /// <summary>
        /// Maps a fraction of the inner width to an x pixel, truncating toward zero. For example,
        /// with displayRect left 2 and width 100, 0.25 gives 2 + 25 = 27. ScaleY does the same
        /// vertically.
        /// </summary>
        protected int ScaleX(double Fraction)
        {
            return displayRect.Left + (int)(displayRect.Width * Fraction);
        }

        protected int ScaleY(double Fraction)
        {
            return displayRect.Top + (int)(displayRect.Height * Fraction);
        }

        /// <summary>
        /// Calculates the display area for constraining drawing
        /// </summary>
        protected virtual void CalculateDisplayRectangle()
        {
            // Shrinks the client area by the space the border takes; the shape is not considered
            // here.
            switch( borderType )
            {
                case BorderType.None:
                    displayRect = this.ClientRectangle;
                break;
                case BorderType.Raised:
                case BorderType.Indented:
                case BorderType.EditBox:
                    // Raised, Indented and EditBox borders are a fixed 2 pixels, matching the
                    // 2-pixel bands DrawSquareBorder paints for them.
                    displayRect = this.ClientRectangle;
                    displayRect.Inflate(-2, -2);
                break;
                case BorderType.Flat:
                case BorderType.Shaded:
                case BorderType.Rounded:
                {
                    // For a 100 x 60 client with BorderWidth 0.1, BorderWidthPixels gives min(10,
                    // 6) = 6, so the inner area is 88 x 48.
                    int Pixels = BorderWidthPixels(ClientRectangle);
                    displayRect = this.ClientRectangle;
                    displayRect.Inflate(-Pixels, -Pixels); 
                }
                break;
                case BorderType.ShadedWithInset:
                case BorderType.RoundedWithInset:
                {
                    int Pixels = BorderWidthPixels(ClientRectangle);
                    displayRect = this.ClientRectangle;
                    // The WithInset looks draw a 2-pixel indented bevel inside the band, so two
                    // more pixels are taken off each side.
                    displayRect.Inflate(-Pixels - 2, -Pixels - 2);
                }
                break;
             }
        }

        protected int BorderWidthPixels( Rectangle Rect )
        {
            int Pixels = 0;

            // Above 0.5 the width is a pixel count. This branch reads the virtual BorderWidth
            // property, while the test uses the field.
            if( borderWidth > 0.5 ) 
            {
                Pixels = (int)BorderWidth;
            }
            else if( borderWidth > 0 )
            {
                // A proportion is applied to each dimension plus one, and the smaller result is
                // used. For example, 0.1 on 100 x 60 gives int(10.1) = 10 and int(6.1) = 6, hence
                // 6 pixels. A proportion is never rounded below 1 pixel, while a zero width gives
                // 0.
                int WidthPix = (int)((Rect.Width + 1) * borderWidth);
                int HeightPix = (int)((Rect.Height + 1) * borderWidth);
                Pixels = Math.Min(WidthPix, HeightPix);
                if( Pixels < 1 ) 
                {
                    Pixels = 1;
                }
            }
            return Pixels;
        }

        /// <summary>
        /// Draws the border of the control
        /// </summary>
        protected void DrawBorder(Graphics g)
        {
            DrawBorder(g, borderColor);
        }

        protected void DrawBorder(Graphics g, Color clr)
        {
            // The pixel width is always computed from the full client area, the same way
            // CalculateDisplayRectangle does, so the border and the inner area agree.
            int Pixels = BorderWidthPixels(ClientRectangle);

            if( shape == Shapes.Rectangle )
            {
                DrawSquareBorder(g, ClientRectangle, borderType, clr, Pixels);
                return;
            }

            DrawShapedBorder(g, ClientRectangle, borderType, clr, shape, Pixels);
        }

        /// <summary>
        /// Static general function to draw a square border of any sort defined by Look.
        /// Useful for helper drawing - e.g. used in extending this control
        /// </summary>
        /// <param name="g">Graphic to draw on</param>
        /// <param name="Rect">Drawing rectangle</param>
        /// <param name="Look">Look of Border.  Inset calculated in this call</param>
        /// <param name="BaseColor">Colour to use for Border</param>
        /// <param name="Pixels">width of border in pixels</param>
        public static void DrawSquareBorder( Graphics g, Rectangle Rect, BorderType Look, Color BaseColor, int Pixels )
        {
            // Static, so other code can draw the same borders on any Graphics. Pixels is used only
            // by the Flat, Shaded and Rounded looks.
            switch( Look )
            {
                case BorderType.None:
                    return;
                case BorderType.Raised:
                case BorderType.Indented:
                {
                    Rectangle Border = Rect;

                    Color Dark = ControlPaint.Dark(BaseColor);
                    Color Light = ControlPaint.Light(BaseColor);
                    Brush H, L;
                    // Raised puts the light colour on the top and left and the dark colour on the
                    // bottom and right; Indented swaps them to look sunken.
                    if( Look == BorderType.Raised ) 
                    {
                        L = new SolidBrush(Light);
                        H = new SolidBrush(Dark); 
                    } 
                    else 
                    {
                        L = new SolidBrush(Dark);
                        H = new SolidBrush(Light);
                    }

                    // The four 2-pixel bands are top and bottom first, then left and right over
                    // them, so the left and right bands own the corners.
                    Border.Height = 2;
                    g.FillRectangle(L, Border);

                    Border.Y = Rect.Bottom - 2;
                    g.FillRectangle(H, Border);

                    Border = Rect;
                    Border.Width = 2;
                    g.FillRectangle(L, Border);

                    Border.X = Rect.Right - 2;
                    g.FillRectangle(H, Border);

                    // Two single pixels are repainted where the overlapping bands meet, at the
                    // top-right and bottom-left corners, to settle their colour.
                    g.FillRectangle(L, Rect.Right - 2, Rect.Top, 1, 1);

                    g.FillRectangle(H, Rect.Left + 1, Rect.Bottom - 1, 1, 1);

                    L.Dispose();
                    H.Dispose();
                }
                break;
                case BorderType.EditBox:
                {
                    // EditBox draws two nested 1-pixel outlines, each with dark top and left edges
                    // and light bottom and right edges. Vertices run bottom-left, top-left,
                    // top-right, bottom-right, using Right - 1 and Bottom - 1 because lines are
                    // drawn on pixel positions inside the rectangle.
                    Point[] Verticies = new Point[4];
                    Pen ControlDarkPen = new Pen(Color.FromKnownColor(KnownColor.ControlDark), 1);
                    Pen BlackPen = new Pen(Color.Black, 1);
                    Pen WhitePen = new Pen(Color.White, 1);
                    Pen ControlLightPen = new Pen(Color.FromKnownColor(KnownColor.ControlLight), 1);

                    Verticies[0].X = Rect.Left;
                    Verticies[1].X = Rect.Left;
                    Verticies[2].X = Rect.Right - 1;
                    Verticies[3].X = Rect.Right - 1;

                    Verticies[0].Y = Rect.Bottom - 1;
                    Verticies[1].Y = Rect.Top;
                    Verticies[2].Y = Rect.Top;
                    Verticies[3].Y = Rect.Bottom - 1;

                    g.DrawLine(ControlDarkPen, Verticies[0], Verticies[1]);
                    // Each following edge starts one pixel further on, so the top-left, top-right
                    // and bottom-right corners keep the colour of the edge drawn first.
                    Verticies[1].X += 1;
                    g.DrawLine(ControlDarkPen, Verticies[1], Verticies[2]);
                    Verticies[2].Y += 1;
                    g.DrawLine(WhitePen, Verticies[2], Verticies[3]);
                    Verticies[3].X -= 1;
                    g.DrawLine(WhitePen, Verticies[3], Verticies[0]);

                    // Every vertex moves one pixel inward, so the second outline sits just inside
                    // the first.
                    Verticies[0].X += 1;
                    Verticies[0].Y -= 1;
                    Verticies[1].Y += 1;
                    Verticies[2].X -= 1;
                    Verticies[3].Y -= 1;
                    g.DrawLine(BlackPen, Verticies[0], Verticies[1]);
                    Verticies[1].X += 1;
                    g.DrawLine(BlackPen, Verticies[1], Verticies[2]);
                    Verticies[2].Y += 1;
                    g.DrawLine(ControlLightPen, Verticies[2], Verticies[3]);
                    Verticies[3].X -= 1;
                    g.DrawLine(ControlLightPen, Verticies[3], Verticies[0]);

                    ControlDarkPen.Dispose();
                    BlackPen.Dispose();
                    WhitePen.Dispose();
                    ControlLightPen.Dispose();
                }
                break;
                case BorderType.Flat:
                {
                    // A zero width draws nothing, rather than filling empty rectangles.
                    if( Pixels ==  0 ) 
                    {
                        return;
                    }
                    Brush MainBrush = new SolidBrush(BaseColor);

                    // Left and right bands run the full height; top and bottom fill only the space
                    // between them, so no corner is filled twice. For example, width 100 and
                    // Pixels 6 give x 0-5, x 94-99, and top and bottom bands from x 6, 88 wide.
                    Rectangle Border = Rect;
                    Border.Width = Pixels;
                    g.FillRectangle(MainBrush, Border);
                    Border.X = Rect.Right - Pixels;
                    g.FillRectangle(MainBrush, Border);

                    Border.X = Rect.X + Pixels;
                    Border.Width = Rect.Width - 2 * Pixels;
                    Border.Height = Pixels;
                    g.FillRectangle(MainBrush, Border);
                    Border.Y = Rect.Bottom - Pixels;
                    g.FillRectangle(MainBrush, Border);

                    MainBrush.Dispose();
                }
                break;
                case BorderType.Shaded:
                case BorderType.ShadedWithInset:
                {
                    // Draw the shaded border
                    Rectangle DrawRect = Rect;
                    // The inner rectangle is excluded from the clip so the full-rectangle gradient
                    // fill lands only on the frame. The saved clip is put back afterwards so later
                    // drawing is not limited to the frame.
                    DrawRect.Inflate(-Pixels, -Pixels);

                    Color Dark = ControlPaint.Dark(BaseColor, 0.15f);
                    Color Light = ControlPaint.Light(BaseColor, 0.8f);
                    
                    Brush MainBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                        Rect, Light, Dark, 45f, false);
                    
                    Region DisplayRegion = new Region(DrawRect);
                    Region OldRegion = g.Clip;
                    g.ExcludeClip(DisplayRegion);
                
                    g.FillRectangle(MainBrush, Rect);

                    g.Clip = OldRegion;

                    DisplayRegion.Dispose();

                    MainBrush.Dispose();

                    // The extra 2-pixel bevel is drawn inside the inner rectangle, which is why
                    // CalculateDisplayRectangle takes two more pixels for this look.
                    if( Look == BorderType.ShadedWithInset )
                    {
                        DrawSquareBorder(g, DrawRect, BorderType.Indented, BaseColor, 2);
                    }
                }
                break;
                case BorderType.Rounded:
                case BorderType.RoundedWithInset:
                {
                    // The band is drawn as four trapezoids between the outer and inner rectangles,
                    // meeting on the diagonals. Each has a gradient across its thickness: light to
                    // base colour on the top and left, dark to base colour on the bottom and
                    // right.
                    PointF[] Verticies = new PointF[4];

                    // Draw the rounded border
                    Rectangle DrawRect = Rect;
                    DrawRect.Inflate(-Pixels, -Pixels);

                    Color Light = ControlPaint.Light(BaseColor, 0.8f);

                    // Top trapezoid, with a vertical gradient from the outer top edge down to the
                    // inner top edge.
                    Verticies[0] = new PointF(Rect.Left, Rect.Top);
                    Verticies[1] = new PointF(DrawRect.Left, DrawRect.Top);
                    Verticies[2] = new PointF(DrawRect.Right, DrawRect.Top);
                    Verticies[3] = new PointF(Rect.Right, Rect.Top);

                    PointF GradientPoint = new PointF(0, 0);
                    GradientPoint.X = DrawRect.Left;
                    GradientPoint.Y = Rect.Top;

                    Brush Border = new System.Drawing.Drawing2D.LinearGradientBrush(
                        GradientPoint, Verticies[1], Light, BaseColor);

                    g.FillPolygon(Border, Verticies);

                    Border.Dispose();

                    // The left trapezoid reuses the outer and inner top-left vertices and changes
                    // only the two bottom points; its gradient runs horizontally from the outer
                    // left edge.
                    Verticies[2].X = DrawRect.Left;
                    Verticies[2].Y = DrawRect.Bottom;
                    Verticies[3].X = Rect.Left;
                    Verticies[3].Y = Rect.Bottom;

                    GradientPoint.X = Rect.Left;
                    GradientPoint.Y = DrawRect.Top;
                    Border = new System.Drawing.Drawing2D.LinearGradientBrush(
                        GradientPoint, Verticies[1], Light, BaseColor);

                    g.FillPolygon(Border, Verticies);

                    Border.Dispose();

                    Color Dark = ControlPaint.Dark(BaseColor, 0.15f);

                    // The right trapezoid runs from the outer bottom-right corner; its gradient
                    // goes from dark at the outer right edge toward the base colour at the inner
                    // edge.
                    Verticies[0].X = Rect.Right;
                    Verticies[0].Y = Rect.Bottom;
                    Verticies[1].X = DrawRect.Right;
                    Verticies[1].Y = DrawRect.Bottom;
                    Verticies[2].X = DrawRect.Right;
                    Verticies[2].Y = DrawRect.Top;
                    Verticies[3].X = Rect.Right;
                    Verticies[3].Y = Rect.Top;

                    GradientPoint.X = DrawRect.Right - 1;
                    GradientPoint.Y = Rect.Bottom;
                    Border = new System.Drawing.Drawing2D.LinearGradientBrush(
                        Verticies[0], GradientPoint, Dark, BaseColor);

                    g.FillPolygon(Border, Verticies);

                    Border.Dispose();

                    // The bottom trapezoid keeps the two bottom-right vertices; its gradient runs
                    // vertically from the outer bottom edge.
                    Verticies[2].X = DrawRect.Left;
                    Verticies[2].Y = DrawRect.Bottom;
                    Verticies[3].X = Rect.Left;
                    Verticies[3].Y = Rect.Bottom;

                    GradientPoint.X = Rect.Right;
                    GradientPoint.Y = DrawRect.Bottom - 1;
                    Border = new System.Drawing.Drawing2D.LinearGradientBrush(
                        Verticies[0], GradientPoint, Dark, BaseColor);

                    g.FillPolygon(Border, Verticies);

                    Border.Dispose();

                    if( Look == BorderType.RoundedWithInset )
                    {
                        DrawSquareBorder(g, DrawRect, BorderType.Indented, BaseColor, 2);
                    }
                }
                break;
            } // switch
        }

        /// <summary>
        /// General function to draw a shaped border of any sort defined by Look.
        /// Useful for helper drawing - e.g. used in extending this control
        /// </summary>
        /// <param name="g">Graphic to draw on</param>
        /// <param name="Rect">Drawing rectangle</param>
        /// <param name="Look">Look of Border.  Inset calculated in this call</param>
        /// <param name="BaseColor">Colour to use for Border</param>
        /// <param name="Shape">Shape of border.  Ignores rectangle</param>
        /// <param name="Pixels">width of border in pixels</param>
        protected void DrawShapedBorder( Graphics g, Rectangle Rect, BorderType Look, Color BaseColor, Shapes Shape, int Pixels )
        {
            /* 
            * Adding this always creates a shape less than standard control size.  This makes sense_for 
            * a standard form, which has the shape defined by the form, but not for controls, and
            * even less so for subcontrols - it  makes too complex a situation.  THIS IS FUNDAMENTAL,
            * NOT COSMETIC!
            */
            if( Shape == Shapes.Rectangle ) 
            {
                return;
            }

            switch( Look )
            {
                case BorderType.None:
                    return;
                case BorderType.Raised:
                case BorderType.Indented:
                case BorderType.EditBox:
                case BorderType.Shaded:
                case BorderType.ShadedWithInset:
                case BorderType.Rounded:
                case BorderType.RoundedWithInset:
                {
                    // Draw the shaded/raised/indented border
                    Rectangle DrawRect = Rect;
                    bool Invert;
                    if( Look == BorderType.Indented || Look == BorderType.EditBox ) 
                    {
                        Invert = true;
                    } 
                    else 
                    {
                        Invert = false;
                    }

                    // Shaded and Rounded looks use the configured width; Raised, Indented and
                    // EditBox use a fixed 2 pixels, matching CalculateDisplayRectangle.
                    int InnerPixels;
                    if( Look == BorderType.Shaded || Look == BorderType.ShadedWithInset || 
                        Look == BorderType.Rounded || Look == BorderType.RoundedWithInset ) 
                    {
                        InnerPixels = Pixels;
                    } 
                    else 
                    {
                        InnerPixels = 2;
                    }
                    DrawRect.Inflate(-InnerPixels, -InnerPixels);

                    Color Dark = ControlPaint.Dark(BaseColor, 0.15f);
                    Color Light = ControlPaint.Light(BaseColor, 0.8f);
                    Brush MainBrush;
                    // Constructing a LinearGradientBrush from an empty rectangle throws, so a
                    // zero-sized area falls back to a solid brush. Indented and EditBox reverse
                    // the gradient to look sunken.
                    if( Rect.Width <= 0 || Rect.Height <= 0 )
                    {
                        MainBrush = new SolidBrush(BaseColor);
                    }
                    else if( Invert == true )
                    {
                        MainBrush = new LinearGradientBrush(Rect, Dark, Light, 45f, false);
                    }
                    else
                    {
                        MainBrush = new LinearGradientBrush(Rect, Light, Dark, 45f, false);
                    }

                    // The inner shape is excluded from the clip, so filling the whole rectangle
                    // paints only the ring between the outer edge and the shaped inner edge.
                    GraphicsPath Path = CalculateShapePath(DrawRect, Shape);

                    Region DisplayRegion = new Region(Path);
                    Region OldRegion = g.Clip;
                    g.ExcludeClip(DisplayRegion);
                
                    g.FillRectangle(MainBrush, Rect);

                    // check for inset border
                    if( Look == BorderType.ShadedWithInset || Look == BorderType.RoundedWithInset )
                    {
                        // For the inset looks, the clip is replaced with the inner shape and a
                        // 2-pixel Indented ring is drawn inside it. The recursion stops there
                        // because Indented has no inset.
                        g.Clip = DisplayRegion;
                        DrawShapedBorder(g, DrawRect, BorderType.Indented, BaseColor, Shape, 2);
                    }
                    g.Clip = OldRegion;

                    DisplayRegion.Dispose();
                    MainBrush.Dispose();
                    Path.Dispose();
                }// block
                break;
                case BorderType.Flat:
                {
                    // Draw the flat border
                    Rectangle DrawRect = Rect;
                    // Flat draws the same excluded-shape ring, with a single solid colour.
                    DrawRect.Inflate(-Pixels, -Pixels);

                    // draw the Path
                    Brush MainBrush = new SolidBrush(BaseColor);
                    GraphicsPath Path = CalculateShapePath(DrawRect, Shape);

                    Region DisplayRegion = new Region(Path);
                    Region OldRegion = g.Clip;
                    g.ExcludeClip(DisplayRegion);
                
                    g.FillRectangle(MainBrush, Rect);

                    g.Clip = OldRegion;

                    DisplayRegion.Dispose();
                    MainBrush.Dispose();
                    Path.Dispose();
                }// block 
                break;
            } // switch
        }

		protected virtual void DrawDemoText(Graphics g, Rectangle DrawRect, Color BackColor)
        {
            // GetBrightness returns a lightness from 0 to 1. For example, navy (0, 0, 128) gives
            // about 0.25, so the text is white; lighter backgrounds get black text.
            if( BackColor.GetBrightness() < 0.4 ) 
            {
                DrawDemoTextColor(g,  DrawRect, Color.White);
            } 
            else 
            {
                DrawDemoTextColor(g,  DrawRect, Color.Black);
            }
        }

        protected virtual void DrawDemoTextColor(Graphics g, Rectangle DrawRect, Color TextColor)
        {
            // The text is centred both ways inside DrawRect, using the default control font.
            StringFormat Format = new StringFormat();
            Brush Brush = new SolidBrush(TextColor);
            Format.Alignment = StringAlignment.Center;
            Format.LineAlignment = StringAlignment.Center;
            g.DrawString("Demo", System.Windows.Forms.Control.DefaultFont, Brush, DrawRect, Format);
            Brush.Dispose();
            Format.Dispose();
        }
        #endregion

		// control overrides

#region Control overrides 
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // The window region depends on the client size, so it is rebuilt before base.OnResize
            // raises Resize and, with ResizeRedraw, invalidates the control.
            resized = true;
            SetWindowRegion();
            base.OnResize (e);
        }
        protected override void OnBackColorChanged(EventArgs e)
        {
            // A new brush is needed because backBrush keeps the colour it was created with; the
            // old one is released.
            SolidBrush oldBrush = backBrush;
            backBrush = new SolidBrush(BackColor);
            if( oldBrush != null )
            {
                oldBrush.Dispose();
            }
            base.OnBackColorChanged (e);
        }
        /// <summary>
        /// Builds the outline for the Ellipse and RoundedRectangle shapes; the caller owns the
        /// returned path and must dispose it.
        /// </summary>
        protected GraphicsPath CalculateShapePath(Rectangle Rect, Shapes Shape)
        {
            GraphicsPath shape = new GraphicsPath();

            if( Shape == Shapes.Ellipse )
            {
                shape.AddEllipse(Rect);
            }
            else
            {
                // The diameter is capped at half the width and half the height. For example,
                // radius 20 on 60 x 30: 40, then 30, then 15. The straight edges still use the
                // uncapped radius; within one figure GraphicsPath joins each segment to the
                // previous one, so the outline stays closed.
                int Diameter = cornerRadius * 2;
                if( Diameter > Rect.Width/2 )
                {
                    Diameter = Rect.Width/2;
                }
                if( Diameter > Rect.Height/2 )
                {
                    Diameter = Rect.Height/2;
                }
                // A zero or negative radius, or a very small rectangle, gives a diameter below 1
                // and falls back to a plain rectangle.
                if( Diameter < 1 )
                {
                    shape.AddRectangle(Rect);
                }
                else
                {
                    shape.AddArc(Rect.Left, Rect.Top, Diameter, Diameter, 180, 90);
                    shape.AddLine(Rect.Left + cornerRadius, Rect.Top, Rect.Right - cornerRadius, Rect.Top);
                    shape.AddArc(Rect.Right - Diameter, Rect.Top, Diameter, Diameter, 270, 90);
                    shape.AddLine(Rect.Right, Rect.Top + cornerRadius, Rect.Right, Rect.Bottom - cornerRadius);
                    shape.AddArc(Rect.Right - Diameter, Rect.Bottom - Diameter, Diameter, Diameter, 0, 90);
                    shape.AddLine(Rect.Right - cornerRadius, Rect.Bottom, Rect.Left + cornerRadius, Rect.Bottom);
                    shape.AddArc(Rect.Left, Rect.Bottom - Diameter, Diameter, Diameter, 90, 90);
                    shape.AddLine(Rect.Left, Rect.Bottom - cornerRadius, Rect.Left, Rect.Top + cornerRadius);
                    shape.CloseFigure();
                }
            }

            return shape;
        }


        protected virtual void SetWindowRegion()
        {
            // A null Region leaves the window rectangular; other shapes clip both drawing and
            // mouse input to the outline of the client area.
            if( shape == Shapes.Rectangle )
            {
                this.Region = null;
                return;
            }

            GraphicsPath Path = CalculateShapePath(this.ClientRectangle, shape);
            this.Region = new Region(Path);
            Path.Dispose();
        }

        protected void SetDisplayRegion(Graphics g)
        {
            
            // For rectangles, the inner area is intersected with the existing clip, so drawing
            // stays both inside the border and inside the dirty area.
            if( shape == Shapes.Rectangle )
            {
// z order means it gets drawn on top of instead of internal
                Region NewRegion = new Region(DisplayRectangle);
                NewRegion.Intersect(g.Clip);
                g.Clip = NewRegion;
                return;
            }

            // For other shapes, the clip is replaced outright by the inner outline rather than
            // intersected with the existing clip.
            GraphicsPath Path = CalculateShapePath(DisplayRectangle, shape);
            g.Clip = new Region(Path);
            Path.Dispose();
        }

        protected void SetToolTip( string TTT )
        {
            // Sets the tip directly on the calling thread without changing toolTipText.
            toolTip.SetToolTip(this, TTT);
        }

        protected void SetToolTip( System.Windows.Forms.Control SubObject )
        {
            // Gives a child control the same tip text as this control, so the tip also shows while
            // hovering over the child.
            toolTip.SetToolTip(SubObject, toolTipText);
        }

        /// <summary>
        /// inverts a value so the control values affect the outside of the shape
        /// </summary>
        /// <param name="inAngle"></param>
        /// <returns></returns>
        protected double UnscaleAngle(double inAngle)
        {
            double Result;
            // Finds the angle on an ellipse stretched to the inner area, using tan(result) =
            // tan(angle) x height / width. For a 200 x 100 area: 45 gives about 26.57, and 135
            // gives -26.57 + 180 = 153.43.
            double k = Math.Tan(inAngle * Math.PI/180.0) * (double)DisplayRectangle.Height/(double)DisplayRectangle.Width;
            Result = Math.Atan(k) * 180.0/Math.PI;
            // atan only returns -90 to 90, so negatives are moved into the upper half. Angles past
            // 180 are then moved to the lower half; for example, 225 gives 26.57 + 180 = 206.57.
            if( Result < 0.0 ) Result += 180.0;
            if( inAngle > 180.0 ) Result += 180.0;
            return Result;
        }
#endregion // control overrides

        private delegate void SetToolTipTextDelegate(string text);

        /// <summary>
        /// The verbose trace lines in UpdateProc and SetVisibleCore are written only when this
        /// switch is at Verbose level.
        /// </summary>
        private static TraceSwitch traceSwitch = 
            new TraceSwitch("CyveDex.Controls", "CyveDex.Controls Messages");
        /// <summary>
        /// These two pools are static, so every instance of this class and its subclasses shares
        /// them. The numbers are passed to the EventPool constructor as given.
        /// </summary>
        protected static EventPool slowPool = new EventPool(600);
        protected static EventPool fastPool = new EventPool(10);

        /// <summary>
        /// Identical string literals are interned, so every instance's queueLock is the same string
        /// object: all controls serialise queue changes on one lock, which also guards the shared
        /// static pools.
        /// </summary>
        private string queueLock                        = "QueueLock";
        /// <summary>
        /// A parameterless Region is infinite, so the first queued pass repaints the whole control;
        /// after that UpdateProc leaves it empty between passes.
        /// </summary>
        private Region ClipRegion                       = new Region();

        protected SolidBrush backBrush;
        protected BorderType borderType;
        protected double borderWidth;
        protected Color borderColor;
        protected Shapes shape;
        protected int cornerRadius;
        protected string toolTipText;
        protected UpdateSpeeds updateSpeed;
        /// <summary>
        /// Set under queueLock by the AddToQueue overloads and cleared under lock(this) by Repaint
        /// and UpdateProc.
        /// </summary>
        protected bool needFullRedraw;
        protected bool resized;

        private Control.SetToolTipTextDelegate setToolTipText;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// pool, hdlr and inQueue change together under queueLock in AddToQueueInternal,
        /// AddToFastQueueInternal, UpdateProc and UpdateSpeed; inQueue true means hdlr is
        /// subscribed to pool.
        /// </summary>
        protected EventPool pool;
        private EventPool.UpdateEventHandler hdlr;
        private bool inQueue;

        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Set by InvokePerformLayout and read and cleared by UpdateProc.
        /// </summary>
        private bool layoutNeeded = false;

        public delegate void UpdateProcHandler();

        #region IConnectable Support
        /// <summary>
        /// Pending changes recorded off the UI thread. SetNeeded tells UpdateProc to call
        /// PerformUpdates, SetVisible marks a pending visibility change and Visible holds its
        /// value. The field is a struct but is changed in place because it is accessed as a field.
        /// </summary>
        private struct Updates
        {
            public bool SetNeeded;   // need to defer updates until UpdateProc is called
            public bool SetVisible;
            public bool Visible;
        } // struct Updates

        private Updates updates = new Updates();

        /// <summary>
        /// Notify listeners that a property has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnChildPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // A "Value" change only needs the content redrawn; any other child property also
            // refills the background and border. Both repaint the whole client area.
            if( e.PropertyName == "Value")
            {
                AddToQueue(false);
            }
            else
            {
                AddToQueue(true);
            }
        }

        protected virtual void OnPropertyChanged( string propertyName ) 
        {
            // Handlers run on whatever thread changed the property, which may be a non-UI thread.
            if( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs(propertyName) );
            }
        }

        /// <summary>
        /// Pass search requests to the target object.
        /// </summary>
        public event ObjectSearchEventHandler ObjectSearch;

        /// <summary>
        /// Search for the search request target object amongst objects known by this implementer.
        /// </summary>
        /// <param name="objectName">The name of the required object.</param>
        /// <returns>The required object, null if not found.</returns>
        protected object OnObjectSearch( string objectName ) 
        {
            // A null or empty name, or no subscriber, gives null without raising the event.
            if( string.IsNullOrEmpty(objectName) ) 
            {
                return null;
            }
            if( ObjectSearch == null ) 
            {
                return null;
            }
            // With several subscribers, a multicast delegate call returns the last handler's
            // result.
            return ObjectSearch(objectName);
        }

        /// <summary>
        /// Search for the search request target object amongst objects known by this implementer.
        /// </summary>
        /// <param name="objectName">The name of the required object.</param>
        /// <returns>The required object, null if not found.</returns>
        /// <remarks>Used by internals to access values, but not allow them to propagate.</remarks>
        public virtual object FindObject( string objectName ) 
        {
            // The base class knows no named objects; subclasses override this to expose their own.
            return null;
        }
        /// <summary>
        /// Pass search requests to the target object.
        /// </summary>
        /// <param name="objectName">The name of the required object.</param>
        /// <returns>The required object, null if not found.</returns>
        public virtual object SearchObject( string objectName ) 
        {
            // Passes the request to whoever handles ObjectSearch, returning null when nobody does.
            return OnObjectSearch(objectName);
        }
        /// <summary>
        /// Allow a renderer to connect to an environment of rendering objects.
        /// </summary>
        public virtual void Connect()
        {
        }
   
        /// <summary>
        /// Allow a renderer to connect to an environment of rendering objects.
        /// </summary>
        public virtual void Connect2()
        {
        }

        /// <summary>
        /// Allow a renderer to disconnect from an environment of rendering objects.
        /// </summary>
        public virtual void Disconnect()
        {
        }
        #endregion

        protected override void SetVisibleCore(bool value)
        {
            // Called from a non-UI thread: the change is recorded and applied later by
            // PerformUpdates. It is recorded only if it would actually change Visible, or replace
            // a change still pending, so setting the current value again queues nothing.
            if( this.InvokeRequired == true ) 
            { // called from non UI thread, so defer
                Trace.WriteLineIf(traceSwitch.TraceVerbose, "No Set Visible: " + value, Name);
                // For example, if a worker hides a visible control, false is recorded; if it shows
                // it again before UpdateProc runs, Visible is still true but SetVisible is set, so
                // true replaces the pending false.
                if( value == true && (this.Visible == false || updates.SetVisible == true) ) 
                {
                    updates.SetVisible = true;
                    updates.Visible = true;
                    updates.SetNeeded = true;
                }
                else if( value == false && (this.Visible == true || updates.SetVisible == true) ) 
                {
                    updates.SetVisible = true;
                    updates.Visible = false;
                    updates.SetNeeded = true;
                }
            }
            else
            {
                Trace.WriteLineIf(traceSwitch.TraceVerbose, "Set Visible: " + value, Name);
                base.SetVisibleCore (value);
            }
            // On both paths the control is subscribed to its pool without adding any area to
            // ClipRegion. This guarantees an UpdateProc pass that applies any deferred change.
            lock( queueLock )
            {
                AddToQueueInternal();
            }
        }
    }
}
