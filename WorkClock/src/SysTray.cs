using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkClock
{
	/// <summary>
	/// The form's icon in the system tray, built on a NotifyIcon. The icon is the image of
	/// IconImageList at IconIndex.
	/// </summary>
	public class SysTray
	{
		private NotifyIcon _notifyIcon;
		private ImageList _iconImageList;
		private int _iconIndex = -1;

		public event EventHandler Click;
		public event EventHandler DoubleClick;

		public ImageList IconImageList
		{
			get { return _iconImageList; }
			set
			{
				_iconImageList = value;
				UpdateIcon();
			}
		}

		public int IconIndex
		{
			get { return _iconIndex; }
			set
			{
				// Form1 sets the index on every tick, so the icon is only rebuilt when it changes.
				if (_iconIndex != value)
				{
					_iconIndex = value;
					UpdateIcon();
				}
			}
		}

		public ContextMenu Menu
		{
			get { return _notifyIcon.ContextMenu; }
			set { _notifyIcon.ContextMenu = value; }
		}

		public string ToolTipText
		{
			get { return _notifyIcon.Text; }
			set { _notifyIcon.Text = value; }
		}

		public bool ShowInSysTray
		{
			get { return _notifyIcon.Visible; }
			set { _notifyIcon.Visible = value; }
		}

		public SysTray(Form form)
		{
			_notifyIcon = new NotifyIcon();
			_notifyIcon.MouseClick += new MouseEventHandler(notifyIcon_MouseClick);
			_notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);
			// Left to its finalizer, the icon would be disposed after the display is gone. Mono's
			// Application.Exit disposes the form without raising Closed.
			form.Disposed += new EventHandler(form_Disposed);
		}

		private void UpdateIcon()
		{
			if (_iconImageList != null && _iconIndex >= 0 && _iconIndex < _iconImageList.Images.Count)
			{
				Bitmap bmp = new Bitmap(_iconImageList.Images[_iconIndex]);
				_notifyIcon.Icon = Icon.FromHandle(bmp.GetHicon());
			}
		}

		private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
		{
			// The right button opens the menu, and Mono reports its click once the menu is done.
			if (e.Button == MouseButtons.Left && Click != null)
				Click(this, e);
		}

		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			if (DoubleClick != null)
				DoubleClick(this, e);
		}

		private void form_Disposed(object sender, EventArgs e)
		{
			_notifyIcon.Visible = false;
			_notifyIcon.Dispose();
		}
	}
}
