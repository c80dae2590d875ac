// Stand-in for the missing framework: kairo.unity.form, the form stack and its frame loop.
using System.Collections.Generic;
using kairo.unity.ui;

namespace kairo.unity.form
{
	public class FormBase
	{
		private int id_;
		private string[] softLabels_ = new string[2];

		protected FormBase(int id)
		{
			id_ = id;
		}

		public int GetId()
		{
			return id_;
		}

		public virtual bool Init()
		{
			return true;
		}

		public virtual bool Update()
		{
			return true;
		}

		public virtual void Draw(Graphics g)
		{
		}

		public virtual bool Resume()
		{
			return true;
		}

		public virtual bool Finish()
		{
			return true;
		}

		public virtual int GetTouchValue(int type, int index)
		{
			return 0;
		}

		public virtual void SetTouchValue(int type, int value)
		{
		}

		/// <summary>
		/// Pushes f on top (FormManagerBase.Push).
		/// </summary>
		public bool Push(FormBase f)
		{
			return FormManagerBase.current_.Push(f);
		}

		/// <summary>
		/// Pops this form; when it is not the top one, it is removed where it is.
		/// </summary>
		public bool Pop()
		{
			FormManagerBase man = FormManagerBase.current_;
			if (man.GetTopForm() == this)
				return man.Pop();
			return man.RemoveForm(this);
		}

		/// <summary>
		/// a = SOFT1, b = SOFT2.
		/// </summary>
		public void SetSoftLabel(string a, string b)
		{
			softLabels_[0] = a;
			softLabels_[1] = b;
		}

		public void SetSoftLabel(string a, string b, string c, string d)
		{
			SetSoftLabel(a, b);
		}

		/// <summary>
		/// 0 = SOFT1, 1 = SOFT2.
		/// </summary>
		public string GetSoftLabel(int i)
		{
			return softLabels_[i];
		}
	}

	/// <summary>
	/// The form stack (index 0 = bottom). The last one constructed is the one the host runs.
	/// </summary>
	public class FormManagerBase
	{
		internal static FormManagerBase current_;
		private List<FormBase> forms_ = new List<FormBase>();

		protected FormManagerBase()
		{
			current_ = this;
		}

		public virtual void Resume()
		{
		}

		protected virtual void PreUpdate()
		{
		}

		protected virtual void Updated()
		{
		}

		protected virtual void PreDraw()
		{
		}

		protected virtual void Drawn()
		{
		}

		/// <summary>
		/// True = really quit (asked by the host's "quit").
		/// </summary>
		protected internal virtual bool DoTerminationDialog()
		{
			return true;
		}

		public FormBase GetTopForm()
		{
			return forms_.Count > 0 ? forms_[forms_.Count - 1] : null;
		}

		public int GetFormNum()
		{
			return forms_.Count;
		}

		public FormBase GetForm(int index)
		{
			return forms_[index];
		}

		/// <summary>
		/// Puts f on top, then calls f.Init().
		/// </summary>
		public bool Push(FormBase f)
		{
			forms_.Add(f);
			f.Init();
			return true;
		}

		/// <summary>
		/// Takes the top form off, calls its Finish(), then Resume() of the new top.
		/// </summary>
		public bool Pop()
		{
			FormBase f = GetTopForm();
			if (f == null)
				return false;
			forms_.RemoveAt(forms_.Count - 1);
			f.Finish();
			if (GetTopForm() != null)
				GetTopForm().Resume();
			return true;
		}

		/// <summary>
		/// Finishes f and takes it out of the stack wherever it is.
		/// </summary>
		public bool RemoveForm(FormBase f)
		{
			if (!forms_.Remove(f))
				return false;
			f.Finish();
			return true;
		}

		/// <summary>
		/// Finishes every form, top first, and empties the stack: the program ends.
		/// </summary>
		public bool RemoveAllForms()
		{
			while (forms_.Count > 0)
			{
				FormBase f = forms_[forms_.Count - 1];
				forms_.RemoveAt(forms_.Count - 1);
				f.Finish();
			}
			return true;
		}

		/// <summary>
		/// Replaces the top form: the old one is finished, f is pushed (Init).
		/// </summary>
		public void ChangeCurrentForm(FormBase f)
		{
			FormBase old = GetTopForm();
			forms_.RemoveAt(forms_.Count - 1);
			old.Finish();
			Push(f);
		}

		/// <summary>
		/// Restarts the frame record, then draws every form from the bottom up; the surface
		/// manager's BeginFrame() comes just before the top form, so only its touch areas take taps.
		/// </summary>
		public void DrawAllForms()
		{
			Canvas canvas = Canvas.GetInstance();
			Graphics g = canvas.graphics_;
			g.Reset();
			foreach (FormBase f in forms_.ToArray())
			{
				if (f == GetTopForm())
					canvas.GetSurfaceManager().BeginFrame();
				f.Draw(g);
			}
		}

		// One frame (Host, which runs none once the stack is empty): false when no form is left.
		internal bool Frame()
		{
			PreUpdate();
			GetTopForm().Update();
			Updated();
			PreDraw();
			DrawAllForms();
			Drawn();
			return forms_.Count > 0;
		}

		// Host.Start: empties the stack without finishing the forms.
		internal void Clear()
		{
			forms_.Clear();
		}
	}
}
