/*
 * A small overlay panel of view buttons that drives an IProjection and asks the editor to redraw.
 * Init stores the editor and projection, then attaches a ZoomAction, TurnAction or MoveAction to
 * each press-and-hold button through its Tag. Pressing a button starts a 20 ms timer. Each tick
 * applies that action's fixed step and calls UpdateView, until the mouse is released. The three
 * reset buttons call the editor's ResetView once with a pair of axes. Two picture boxes collapse
 * the panel to a narrow strip or restore it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    public class Control3DViewPanel : UserControl
    {
        /// <summary>
        /// Half a degree in radians, about 0.00873. At one step per 20 ms tick, holding a rotate
        /// button for one second gives 50 ticks, or 25 degrees.
        /// </summary>
        private const double ROT_STEP_RAD = 0.5 * Math.PI / 180;
        private const double MOVE_STEP    = 2;
        private const double ZOOM_STEP    = 0.5;
        private const int    UPDATE_INTERVAL_MS = 20;

        public Control3DViewPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before any hold button is pressed, because the button Tags are assigned only
        /// here and button_MouseDown casts the Tag to IButtonAction.
        /// </summary>
        public void Init(ICNCEditorI cnc, IProjection proj)
        {
            m_editor = cnc;
            m_proj   = proj;
            Initialize();
        }

        private void Initialize()
        {
            m_action = null;
            m_timer.Enabled = false;
            m_timer.Interval = UPDATE_INTERVAL_MS;

            Vector3 vx = V3(1, 0, 0);
            Vector3 vy = V3(0, 1, 0);
            Vector3 vz = V3(0, 0, 1);

            // Only the X and Y directions get move buttons. A one-second hold on buttonXpos calls
            // Move with (2,0,0) fifty times.
            Vector3 vdx = vx * MOVE_STEP;
            Vector3 vdy = vy * MOVE_STEP;

            buttonZoompos.Tag = new ZoomAction(m_proj, ZOOM_STEP);
            buttonZoomneg.Tag = new ZoomAction(m_proj, -ZOOM_STEP);

            buttonRotXPos.Tag = new TurnAction(m_editor, m_proj, vx, ROT_STEP_RAD);
            buttonRotXNeg.Tag = new TurnAction(m_editor, m_proj, vx, -ROT_STEP_RAD);
            buttonRotYPos.Tag = new TurnAction(m_editor, m_proj, vy, ROT_STEP_RAD);
            buttonRotYNeg.Tag = new TurnAction(m_editor, m_proj, vy, -ROT_STEP_RAD);
            buttonRotZPos.Tag = new TurnAction(m_editor, m_proj, vz, ROT_STEP_RAD);
            buttonRotZNeg.Tag = new TurnAction(m_editor, m_proj, vz, -ROT_STEP_RAD);

            buttonXneg.Tag    = new MoveAction(m_proj, -vdx);
            buttonXpos.Tag    = new MoveAction(m_proj,  vdx);
            buttonYpos.Tag    = new MoveAction(m_proj,  vdy);
            buttonYneg.Tag    = new MoveAction(m_proj, -vdy);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Control3DViewPanel));
            this.buttonResetXY = new System.Windows.Forms.Button();
            this.buttonResetXZ = new System.Windows.Forms.Button();
            this.buttonResetZY = new System.Windows.Forms.Button();
            this.buttonZoompos = new System.Windows.Forms.Button();
            this.buttonZoomneg = new System.Windows.Forms.Button();
            this.buttonRotXPos = new System.Windows.Forms.Button();
            this.buttonRotXNeg = new System.Windows.Forms.Button();
            this.buttonRotYNeg = new System.Windows.Forms.Button();
            this.buttonRotYPos = new System.Windows.Forms.Button();
            this.buttonRotZPos = new System.Windows.Forms.Button();
            this.buttonRotZNeg = new System.Windows.Forms.Button();
            this.buttonXneg = new System.Windows.Forms.Button();
            this.buttonXpos = new System.Windows.Forms.Button();
            this.buttonYpos = new System.Windows.Forms.Button();
            this.buttonYneg = new System.Windows.Forms.Button();
            this.pbMinimize = new System.Windows.Forms.PictureBox();
            this.pbMaximize = new System.Windows.Forms.PictureBox();
            this.m_timer = new System.Windows.Forms.Timer(this.components);
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbMinimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMaximize)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonResetXY
            // 
            resources.ApplyResources(this.buttonResetXY, "buttonResetXY");
            this.buttonResetXY.Name = "buttonResetXY";
            this.m_tt.SetToolTip(this.buttonResetXY, resources.GetString("buttonResetXY.ToolTip"));
            this.buttonResetXY.UseVisualStyleBackColor = true;
            this.buttonResetXY.Click += new System.EventHandler(this.buttonResetXY_Click);
            // 
            // buttonResetXZ
            // 
            resources.ApplyResources(this.buttonResetXZ, "buttonResetXZ");
            this.buttonResetXZ.Name = "buttonResetXZ";
            this.m_tt.SetToolTip(this.buttonResetXZ, resources.GetString("buttonResetXZ.ToolTip"));
            this.buttonResetXZ.UseVisualStyleBackColor = true;
            this.buttonResetXZ.Click += new System.EventHandler(this.buttonResetXZ_Click);
            // 
            // buttonResetZY
            // 
            resources.ApplyResources(this.buttonResetZY, "buttonResetZY");
            this.buttonResetZY.Name = "buttonResetZY";
            this.m_tt.SetToolTip(this.buttonResetZY, resources.GetString("buttonResetZY.ToolTip"));
            this.buttonResetZY.UseVisualStyleBackColor = true;
            this.buttonResetZY.Click += new System.EventHandler(this.buttonResetZY_Click);
            // 
            // buttonZoompos
            // 
            resources.ApplyResources(this.buttonZoompos, "buttonZoompos");
            this.buttonZoompos.Name = "buttonZoompos";
            this.m_tt.SetToolTip(this.buttonZoompos, resources.GetString("buttonZoompos.ToolTip"));
            this.buttonZoompos.UseVisualStyleBackColor = true;
            this.buttonZoompos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonZoompos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonZoomneg
            // 
            resources.ApplyResources(this.buttonZoomneg, "buttonZoomneg");
            this.buttonZoomneg.Name = "buttonZoomneg";
            this.m_tt.SetToolTip(this.buttonZoomneg, resources.GetString("buttonZoomneg.ToolTip"));
            this.buttonZoomneg.UseVisualStyleBackColor = true;
            this.buttonZoomneg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonZoomneg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonRotXPos
            // 
            resources.ApplyResources(this.buttonRotXPos, "buttonRotXPos");
            this.buttonRotXPos.Name = "buttonRotXPos";
            this.m_tt.SetToolTip(this.buttonRotXPos, resources.GetString("buttonRotXPos.ToolTip"));
            this.buttonRotXPos.UseVisualStyleBackColor = true;
            this.buttonRotXPos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonRotXPos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonRotXNeg
            // 
            resources.ApplyResources(this.buttonRotXNeg, "buttonRotXNeg");
            this.buttonRotXNeg.Name = "buttonRotXNeg";
            this.m_tt.SetToolTip(this.buttonRotXNeg, resources.GetString("buttonRotXNeg.ToolTip"));
            this.buttonRotXNeg.UseVisualStyleBackColor = true;
            this.buttonRotXNeg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonRotXNeg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonRotYNeg
            // 
            resources.ApplyResources(this.buttonRotYNeg, "buttonRotYNeg");
            this.buttonRotYNeg.Name = "buttonRotYNeg";
            this.m_tt.SetToolTip(this.buttonRotYNeg, resources.GetString("buttonRotYNeg.ToolTip"));
            this.buttonRotYNeg.UseVisualStyleBackColor = true;
            this.buttonRotYNeg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonRotYNeg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonRotYPos
            // 
            resources.ApplyResources(this.buttonRotYPos, "buttonRotYPos");
            this.buttonRotYPos.Name = "buttonRotYPos";
            this.m_tt.SetToolTip(this.buttonRotYPos, resources.GetString("buttonRotYPos.ToolTip"));
            this.buttonRotYPos.UseVisualStyleBackColor = true;
            this.buttonRotYPos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonRotYPos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonRotZPos
            // 
            resources.ApplyResources(this.buttonRotZPos, "buttonRotZPos");
            this.buttonRotZPos.Name = "buttonRotZPos";
            this.m_tt.SetToolTip(this.buttonRotZPos, resources.GetString("buttonRotZPos.ToolTip"));
            this.buttonRotZPos.UseVisualStyleBackColor = true;
            this.buttonRotZPos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonRotZPos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonRotZNeg
            // 
            resources.ApplyResources(this.buttonRotZNeg, "buttonRotZNeg");
            this.buttonRotZNeg.Name = "buttonRotZNeg";
            this.m_tt.SetToolTip(this.buttonRotZNeg, resources.GetString("buttonRotZNeg.ToolTip"));
            this.buttonRotZNeg.UseVisualStyleBackColor = true;
            this.buttonRotZNeg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonRotZNeg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonXneg
            // 
            resources.ApplyResources(this.buttonXneg, "buttonXneg");
            this.buttonXneg.Name = "buttonXneg";
            this.m_tt.SetToolTip(this.buttonXneg, resources.GetString("buttonXneg.ToolTip"));
            this.buttonXneg.UseVisualStyleBackColor = true;
            this.buttonXneg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonXneg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonXpos
            // 
            resources.ApplyResources(this.buttonXpos, "buttonXpos");
            this.buttonXpos.Name = "buttonXpos";
            this.m_tt.SetToolTip(this.buttonXpos, resources.GetString("buttonXpos.ToolTip"));
            this.buttonXpos.UseVisualStyleBackColor = true;
            this.buttonXpos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonXpos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonYpos
            // 
            resources.ApplyResources(this.buttonYpos, "buttonYpos");
            this.buttonYpos.Name = "buttonYpos";
            this.m_tt.SetToolTip(this.buttonYpos, resources.GetString("buttonYpos.ToolTip"));
            this.buttonYpos.UseVisualStyleBackColor = true;
            this.buttonYpos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonYpos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // buttonYneg
            // 
            resources.ApplyResources(this.buttonYneg, "buttonYneg");
            this.buttonYneg.Name = "buttonYneg";
            this.m_tt.SetToolTip(this.buttonYneg, resources.GetString("buttonYneg.ToolTip"));
            this.buttonYneg.UseVisualStyleBackColor = true;
            this.buttonYneg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.buttonYneg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // pbMinimize
            // 
            resources.ApplyResources(this.pbMinimize, "pbMinimize");
            this.pbMinimize.Name = "pbMinimize";
            this.pbMinimize.TabStop = false;
            this.m_tt.SetToolTip(this.pbMinimize, resources.GetString("pbMinimize.ToolTip"));
            this.pbMinimize.Click += new System.EventHandler(this.pbMinimize_Click);
            // 
            // pbMaximize
            // 
            resources.ApplyResources(this.pbMaximize, "pbMaximize");
            this.pbMaximize.Name = "pbMaximize";
            this.pbMaximize.TabStop = false;
            this.m_tt.SetToolTip(this.pbMaximize, resources.GetString("pbMaximize.ToolTip"));
            this.pbMaximize.Click += new System.EventHandler(this.pbMaximize_Click);
            // 
            // m_timer
            // 
            this.m_timer.Tick += new System.EventHandler(this.OnTimerTick);
            // 
            // Control3DViewPanel
            // 
            this.Controls.Add(this.pbMaximize);
            this.Controls.Add(this.pbMinimize);
            this.Controls.Add(this.buttonResetZY);
            this.Controls.Add(this.buttonResetXZ);
            this.Controls.Add(this.buttonRotXPos);
            this.Controls.Add(this.buttonRotXNeg);
            this.Controls.Add(this.buttonRotZNeg);
            this.Controls.Add(this.buttonRotZPos);
            this.Controls.Add(this.buttonRotYPos);
            this.Controls.Add(this.buttonRotYNeg);
            this.Controls.Add(this.buttonZoomneg);
            this.Controls.Add(this.buttonZoompos);
            this.Controls.Add(this.buttonXneg);
            this.Controls.Add(this.buttonXpos);
            this.Controls.Add(this.buttonYneg);
            this.Controls.Add(this.buttonResetXY);
            this.Controls.Add(this.buttonYpos);
            resources.ApplyResources(this, "$this");
            this.Name = "Control3DViewPanel";
            ((System.ComponentModel.ISupportInitialize)(this.pbMinimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMaximize)).EndInit();
            this.ResumeLayout(false);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Assumes m_action is set. The timer is enabled only while a button is held, and it is
            // stopped in the same handler that clears m_action.
            m_action.OnTimer();
            m_editor.UpdateView();
        }

        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            var button  = (Button)sender;
            IButtonAction action = (IButtonAction)button.Tag;

            // The timer is only switched on when no action is active, so pressing a second button
            // while one is held does not restart the timer. It only replaces the action.
            if (m_action == null)
                m_timer.Enabled = true;

            m_action = action;
            // Runs before the first tick, which comes one interval later. This lets a TurnAction
            // fix its pivot first. A press released within 20 ms applies no step at all.
            m_action.OnButtonDown();
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            // Any release stops all motion, even if another hold button is still down.
            m_timer.Enabled = false;
            m_action = null;
        }

        private void ResetView(Vector3 vX, Vector3 vY)
        {
            m_editor.ResetView(vX, vY);
        }

        private void buttonResetXY_Click(object sender, EventArgs e)
        {
            ResetView(new Vector3(1, 0, 0), new Vector3(0, 1, 0)); 
        }

        private void buttonResetXZ_Click(object sender, EventArgs e)
        {
            ResetView(new Vector3(1, 0, 0), new Vector3(0, 0, 1));
        }

        private void buttonResetZY_Click(object sender, EventArgs e)
        {
            // The first vector is Z and the second is Y, so the argument order follows the
            // button's name.
            ResetView(new Vector3(0, 0, 1), new Vector3(0, 1, 0));
        }

        private void pbMinimize_Click(object sender, EventArgs e)
        {
            buttonResetXY.Visible = false;
            buttonResetXZ.Visible = false;
            buttonResetZY.Visible = false;
            buttonZoompos.Visible = false;
            buttonZoomneg.Visible = false;
            buttonRotXPos.Visible = false;
            buttonRotXNeg.Visible = false;
            buttonRotYNeg.Visible = false;
            buttonRotYPos.Visible = false;
            buttonRotZPos.Visible = false;
            buttonRotZNeg.Visible = false;
            buttonXneg.Visible = false;
            buttonXpos.Visible = false;
            buttonYpos.Visible = false;
            buttonYneg.Visible = false;

            pbMinimize.Visible = false;
            pbMaximize.Visible = true;

            // The 18-pixel width leaves room for only the restore picture box. pbMaximize_Click
            // sets the 184-pixel width back.
            this.Size = new System.Drawing.Size(18, 84);
            this.Invalidate();
        }

        private void pbMaximize_Click(object sender, EventArgs e)
        {
            this.Size = new System.Drawing.Size(184, 84);

            buttonResetXY.Visible = true;
            buttonResetXZ.Visible = true;
            buttonResetZY.Visible = true;
            buttonZoompos.Visible = true;
            buttonZoomneg.Visible = true;
            buttonRotXPos.Visible = true;
            buttonRotXNeg.Visible = true;
            buttonRotYNeg.Visible = true;
            buttonRotYPos.Visible = true;
            buttonRotZPos.Visible = true;
            buttonRotZNeg.Visible = true;
            buttonXneg.Visible = true;
            buttonXpos.Visible = true;
            buttonYpos.Visible = true;
            buttonYneg.Visible = true;

            pbMinimize.Visible = true;
            pbMaximize.Visible = false;

            this.Invalidate();
        }

        private static Vector3 V3(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }

        private System.Windows.Forms.Button buttonResetXY;
        private System.Windows.Forms.Button buttonXpos;
        private System.Windows.Forms.Button buttonXneg;
        private System.Windows.Forms.Button buttonYpos;
        private System.Windows.Forms.Button buttonYneg;
        private System.Windows.Forms.Button buttonZoompos;
        private System.Windows.Forms.Button buttonZoomneg;
        private System.Windows.Forms.Button buttonRotXPos;
        private System.Windows.Forms.Button buttonRotXNeg;
        private System.Windows.Forms.Button buttonRotZNeg;
        private System.Windows.Forms.Button buttonRotZPos;
        private System.Windows.Forms.Button buttonRotYPos;
        private System.Windows.Forms.Button buttonRotYNeg;
        private ICNCEditorI m_editor;
        private System.Windows.Forms.Button buttonResetXZ;
        private System.Windows.Forms.Button buttonResetZY;
        private System.Windows.Forms.PictureBox pbMinimize;
        private System.Windows.Forms.PictureBox pbMaximize;
        private IProjection m_proj;
        private System.Windows.Forms.Timer m_timer;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip m_tt;
        /// <summary>
        /// Null while no hold button is pressed. Otherwise it is the action the timer applies on
        /// each tick.
        /// </summary>
        private IButtonAction m_action;
    }

    class ZoomAction : IButtonAction 
    {
        public ZoomAction(IProjection proj, double dZoom)
        {
            m_proj = proj;
            m_d    = dZoom;
        }

        public void OnButtonDown()
        {}

        public void OnTimer()
        {
            m_proj.Zoom(m_d);
        }

        private IProjection m_proj;
        private double      m_d;
    }

    class MoveAction : IButtonAction 
    {
        public MoveAction(IProjection proj, Vector3 v)
        {
            m_proj = proj;
            m_v    = v;
        }

        public void OnButtonDown()
        {}

        public void OnTimer()
        {
            m_proj.Move(m_v);
        }

        private IProjection m_proj;
        private Vector3     m_v;
    }

    class TurnAction : IButtonAction
    {
        public TurnAction(ICNCEditorI editor, IProjection proj, Vector3 u, double aRad)
        {
            m_editor  = editor;
            m_proj    = proj;
            m_u       = u;
            m_aRad    = aRad;
        }

        /// <summary>
        /// The rotation centre is computed once per press from the editor's original queue and the
        /// current projection. Every tick of the same hold therefore turns about the same fixed
        /// point.
        /// </summary>
        public void OnButtonDown()
        {
            m_vCenter = InteractionStateTilt.DetermineCenterOfRotation(m_editor.GetOrigQueue(), m_proj);
        }

        public void OnTimer()
        {
            m_proj.Turn(m_vCenter, m_u, m_aRad);
        }

        private ICNCEditorI m_editor;
        private IProjection m_proj;
        private Vector3     m_u;
        private double      m_aRad;
        private Vector3     m_vCenter;
    }
}
