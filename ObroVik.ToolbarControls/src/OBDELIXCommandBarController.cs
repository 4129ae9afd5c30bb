/*
 * Native windows are subclassed by replacing their GWL_WNDPROC procedure with a managed delegate,
 * so the code can watch a host window, a dialog that opens over it, and each command bar window.
 * CustomHook keeps the procedure it replaced and puts it back on Disconnect. If another procedure
 * has been installed above it since, it instead sends msgDeletedProcInHooksChain down the chain so
 * a hook above can relink past it. HostWindowHook reacts to activation, close and destroy of the
 * host, and attaches a CustomizeDialogHook to a matching dialog; that hook disables the hosted
 * control containers until the dialog closes. EXCommandBarHook follows a command bar window's
 * size, show, hide and destroy, and when the bar moves to another window it searches for that
 * window again, once more after a short timer if needed.
 */
namespace ObroVik.ToolbarControls 
{
    #region Custom window's hooks

    /// <summary>
    /// Base for the host and dialog hooks. The constructor connects first and then registers with
    /// the owner; subclasses override WndProc and forward through CallOldWindowProc. The delegate
    /// field keeps the managed callback reachable for as long as the native window holds a pointer
    /// to it.
    /// </summary>
    internal abstract class CustomHook: System.IDisposable
    {
        private Hooks owner;
        private bool isWindowUnicode;
        private System.IntPtr windowHWND;
        /// <summary>
        /// The value read back from GWL_WNDPROC right after installing. Disconnect compares the
        /// window's current procedure with this value, not with the delegate, to tell whether this
        /// hook is still on top.
        /// </summary>
        private System.IntPtr newWindowProc;
        /// <summary>
        /// The procedure that was installed before this hook. Zero means not connected, and
        /// CallOldWindowProc then falls back to DefWindowProc. MakeAccordanceOldWinProc replaces it
        /// when the hook beneath is removed from the chain.
        /// </summary>
        internal System.IntPtr windowDefProc;
        private ObroVik.ToolbarControls.Win32API.WindowsProc newWindowWndProc;		
        /// <summary>
        /// Set when the chain-repair message that Disconnect sends comes back to this hook: no hook
        /// above took it over, so a procedure above still calls this one.
        /// </summary>
        private bool calledFromAbove;
        /// <summary>
        /// Hooks that stay installed under another procedure after Disconnect, with their delegates.
        /// </summary>
        private static System.Collections.Hashtable hooksStillCalled = new System.Collections.Hashtable();

        internal CustomHook(System.IntPtr windowHandle, Hooks owner)
        {
            this.owner = owner;
            isWindowUnicode = false;
            windowHWND = System.IntPtr.Zero;
            newWindowProc = System.IntPtr.Zero;
            windowDefProc = System.IntPtr.Zero;
            newWindowWndProc = null;
            ConnectTo(windowHandle);
            owner.Add(this);
        }		

        ~CustomHook()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }	
	
        /// <summary>
        /// Only the disposing path unhooks and leaves the owner's list; on the finalizer path
        /// nothing is undone.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Disconnect();
                if (Owner != null)
                    Owner.Remove(this);
                this.owner = null;
            }
        }

        /// <summary>
        /// Unhooks from any previous window first. The W or ANSI get and set calls are chosen by
        /// the window's character set, so the values stored and restored match. If the current
        /// procedure reads as zero, nothing is installed and the hook stays disconnected.
        /// </summary>
        internal virtual void ConnectTo(System.IntPtr windowHandle)
        {
            Disconnect();
            this.windowHWND = windowHandle;
            this.isWindowUnicode = Win32API.IsWindowUnicode(this.windowHWND);
            if (this.isWindowUnicode)
            {
                this.windowDefProc = (System.IntPtr)Win32API.GetWindowLongW(this.WindowHandle, Win32API.GWL_WNDPROC);
                if (this.windowDefProc != System.IntPtr.Zero)
                {
                    this.newWindowWndProc = new ObroVik.ToolbarControls.Win32API.WindowsProc(this.WndProc);
                    Win32API.SetWindowLongW(this.WindowHandle, Win32API.GWL_WNDPROC, this.newWindowWndProc);
                    this.newWindowProc = (System.IntPtr)Win32API.GetWindowLongW(this.WindowHandle, Win32API.GWL_WNDPROC);
                }
            }
            else
            {
                this.windowDefProc = (System.IntPtr)Win32API.GetWindowLong(this.WindowHandle, Win32API.GWL_WNDPROC);
                if (this.windowDefProc != System.IntPtr.Zero)
                {
                    this.newWindowWndProc = new ObroVik.ToolbarControls.Win32API.WindowsProc(this.WndProc);
                    Win32API.SetWindowLong(this.WindowHandle, Win32API.GWL_WNDPROC, this.newWindowWndProc);
                    this.newWindowProc = (System.IntPtr)Win32API.GetWindowLong(this.WindowHandle, Win32API.GWL_WNDPROC);
                }
            }
        }

        /// <summary>
        /// If this hook is still the window's top procedure, it writes the saved procedure straight
        /// back. Otherwise it does not overwrite the newer top procedure; it calls that procedure
        /// with msgDeletedProcInHooksChain, with wParam set to this hook's procedure and lParam to
        /// the procedure beneath it, so the hook whose saved procedure equals wParam can take
        /// lParam instead.
        /// </summary>
        protected virtual void Disconnect()
        {
            if (this.windowDefProc != System.IntPtr.Zero && this.newWindowWndProc != null)
            {
                int oldWndProc = 0; 
                if (this.isWindowUnicode)
                {
                    oldWndProc = Win32API.GetWindowLongW(this.WindowHandle, Win32API.GWL_WNDPROC);
                }
                else
                {
                    oldWndProc = Win32API.GetWindowLong(this.WindowHandle, Win32API.GWL_WNDPROC);
                }

                if (oldWndProc == (int)this.newWindowProc)
                {
                    if (this.isWindowUnicode)
                    {
                        Win32API.SetWindowLongW(this.WindowHandle, Win32API.GWL_WNDPROC, (int)this.windowDefProc);
                        oldWndProc = Win32API.GetWindowLongW(this.WindowHandle, Win32API.GWL_WNDPROC);
                    }
                    else
                    {
                        Win32API.SetWindowLong(this.WindowHandle, Win32API.GWL_WNDPROC, (int)this.windowDefProc);
                        oldWndProc = Win32API.GetWindowLong(this.WindowHandle, Win32API.GWL_WNDPROC);
                    }
                }
                else
                {
                    // because of the danger of access violation 
                    this.calledFromAbove = false;
                    // Example: the chain is H, then this hook, then P. H's saved procedure equals
                    // wParam, so H switches to P and returns 0; the message never comes back, and
                    // this hook is dropped. If the top procedure does not recognise wParam and
                    // passes the message down, this hook receives it, sets calledFromAbove and
                    // stays installed.
                    Win32API.CallWindowProc((System.IntPtr)oldWndProc, this.WindowHandle, OBDELIXAdapterManager.msgDeletedProcInHooksChain, this.newWindowProc, this.windowDefProc);					
                    // A procedure above still calls this one: it stays alive and goes on
                    // forwarding to the saved procedure.
                    if (this.calledFromAbove)
                    {
                        // The static table keeps the delegate reachable while the native chain
                        // still points at it; windowDefProc is kept so that forwarding goes on.
                        hooksStillCalled[this] = this.newWindowWndProc;
                        return;
                    }
                }
                // Clearing these marks the hook as disconnected, so a later Disconnect does
                // nothing and CallOldWindowProc uses DefWindowProc.
                this.newWindowWndProc = null;
                this.windowDefProc = System.IntPtr.Zero;
                this.newWindowProc = System.IntPtr.Zero;
            }
        }
		
        /// <summary>
        /// Falls back to DefWindowProc when the hook is disconnected or when the handle no longer
        /// names a window.
        /// </summary>
        protected int CallOldWindowProc(System.IntPtr hwnd, int uMsg, System.IntPtr wParam, System.IntPtr lParam)
        {			

            if (this.windowDefProc == System.IntPtr.Zero)
                return (int)Win32API.DefWindowProc(hwnd, uMsg, wParam, lParam);

            if (!Win32API.IsWindow(hwnd))
                return (int)Win32API.DefWindowProc(hwnd, uMsg, wParam, lParam);

            return Win32API.CallWindowProc(this.windowDefProc, hwnd, uMsg, wParam, lParam);			
        }

        /// <summary>
        /// Handles the chain-repair message. It records whether the procedure being removed is this
        /// hook itself, and if this hook's saved procedure is the one being removed, it adopts the
        /// one beneath (lParam) and returns true so the caller stops forwarding.
        /// </summary>
        protected bool MakeAccordanceOldWinProc(System.IntPtr wParam, System.IntPtr lParam)
        {
            this.calledFromAbove |= wParam == this.newWindowProc;
            if (this.windowDefProc != System.IntPtr.Zero && this.windowDefProc == wParam)
            {
                this.windowDefProc = lParam;
                return true;
            }

            return false;
        }
		
        /// <summary>
        /// The base returns 0 without forwarding; each subclass overrides it.
        /// </summary>
        protected virtual int WndProc(System.IntPtr hwnd, int uMsg, System.IntPtr wParam, System.IntPtr lParam) 
        {
            return 0;			
        }		
		
        #region Public Properties

        internal System.IntPtr WindowHandle
        {
            get 
            {
                return  this.windowHWND;
            }
        }	

        internal Hooks Owner
        {
            get
            {
                return  this.owner;
            }
        }		
		
        #endregion
    }

    #endregion

    #region Host Window's Hook 

    /// <summary>
    /// Hook on an application host window. It creates at most one CustomizeDialogHook and
    /// reconnects that same instance to each newly found dialog.
    /// </summary>
    internal class HostWindowHook: CustomHook
    {
        private CustomizeDialogHook customizeHook;
        private System.IntPtr activeWindow;

        internal HostWindowHook(System.IntPtr windowHandle, Hooks owner) : base(windowHandle, owner)
        {
            this.activeWindow = System.IntPtr.Zero;
            this.customizeHook = null;
        }

        internal override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.customizeHook != null)
                    this.customizeHook.Dispose();
            }
            base.Dispose (disposing);
        }

        /// <summary>
        /// For a number with no named member, enum ToString gives the number's digits rather than
        /// throwing.
        /// </summary>
        private string WindowsMessageToText(int msg)
        {
            try
            {
                return ((ObroVik.ToolbarControls.Win32API.WindowsMessages)msg).ToString();
            }
            catch
            {
                return "+++ unknown";
            }

        }
        /// <summary>
        /// Chain-repair messages are consumed or passed on first; activation, close and destroy
        /// then get their own handling, and any exception still forwards the message unchanged.
        /// </summary>
        protected override int WndProc(System.IntPtr hwnd, int uMsg, System.IntPtr wParam, System.IntPtr lParam) 
        {										
            const int WM_CLOSE = 0x0010;

            try
            {
                if (uMsg == OBDELIXAdapterManager.msgDeletedProcInHooksChain)
                {

                    if (this.MakeAccordanceOldWinProc(wParam, lParam))
                        return 0;
                    
                    return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);										
                }

                switch (uMsg)
                {
                    // When wParam is zero the host is losing activation and lParam is the window
                    // gaining it. If that window's parent is the host window of a command bar item
                    // and its class name starts with BOSA_SDM_ in any case, it is hooked as the
                    // dialog.
                    case Win32API.WM_ACTIVATE:
                        if ((int)wParam == 0)
                        {
                            if (Owner != null && lParam != System.IntPtr.Zero)
                            {
                                bool isFindWindow = false;
                                System.IntPtr parent = Win32API.GetParent(lParam);

                                foreach (EXCommandBarItem item in this.Owner.Owner)
                                    if (item.HostWindowHWND == parent)
                                    {
                                        System.Text.StringBuilder className = new System.Text.StringBuilder(260);
                                        Win32API.GetClassName(lParam,  className, 260);
                                        if (className.ToString().ToUpper().StartsWith("BOSA_SDM_"))
                                            isFindWindow = true;
                                        // Stops at the first item whose host window matches,
                                        // whether or not the class name matched.
                                        break;
                                    }

                                if (isFindWindow)
                                {
                                    if (customizeHook == null)
                                        this.customizeHook = new CustomizeDialogHook(lParam, this.Owner);
                                    else
                                        this.customizeHook.ConnectTo(lParam);
                                }
                            }

                            // For ohaPowerPoint, a deactivation toward one of the hosted control
                            // containers returns 0 here, so the host's previous procedure never
                            // sees it.
                            if (lParam != System.IntPtr.Zero && this.CheckHandle(lParam) && this.Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaPowerPoint)
                                return 0;
                        }
                        else
                            if ((int)wParam == Win32API.WA_ACTIVE) 
                            this.CheckHandle(lParam);
                        
                        if (lParam != System.IntPtr.Zero)
                            this.CheckHandle(lParam);

                        return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);

                    // The old procedure runs first. If the host window is hidden afterwards and
                    // the host is ohaWord, every item on this window is disposed, then this hook.
                    // The loop runs backward so it stays correct if disposing removes items.
                    case WM_CLOSE:		
                        int iret = this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);
                        if (Owner != null && !Win32API.IsWindowVisible(hwnd) && Owner.Owner.HostApp == OBDELIXOfficeHostApp.ohaWord)
                        {
                            for (int i = Owner.Owner.Count - 1; i >= 0; i--)
                            {
                                if (Owner.Owner[i].HostWindowHWND == hwnd)
                                    Owner.Owner[i].Dispose();
                            }

                            this.Dispose();
                        }
                        return iret;						
                    // The message is forwarded before unhooking, so the rest of the chain still
                    // sees the destroy.
                    case  Win32API.WM_DESTROY:
                        int ret = this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);
                        this.Disconnect();
                        return ret;						

                    default:
                        return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);						
                }
            
            }
            catch 
            {
                return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);				
            }
		
        }	

        /// <summary>
        /// True when the handle is the container window of any control item in any command bar
        /// item; false when Owner is null.
        /// </summary>
        private bool CheckHandle(System.IntPtr windowHandle)
        {
            if (Owner != null)
                foreach (EXCommandBarItem item in Owner.Owner)
                foreach (EXControlItem controlItem in item)
                    if (controlItem.Container.WindowHandle == windowHandle)
                        return true;
            
            return false;
        }		
		
    }

    #endregion

    #region CommandBar Dialog's Hook

    /// <summary>
    /// While connected, it disables the control containers of items whose host window is the
    /// dialog's parent, and it re-enables them when the dialog closes or is destroyed.
    /// </summary>
    internal class CustomizeDialogHook : CustomHook
    {
        private System.IntPtr hostWindowHandle;		

        internal CustomizeDialogHook(System.IntPtr windowHandle, Hooks owner) : base(windowHandle, owner)
        {
        }

        /// <summary>
        /// The parent is read after the base connects; SetEnabled uses it to choose which items to
        /// disable.
        /// </summary>
        internal override void ConnectTo(System.IntPtr windowHandle)
        {
            base.ConnectTo (windowHandle);
            this.hostWindowHandle = Win32API.GetParent(windowHandle);
            SetEnabled(false);

        }
		
        protected override int WndProc(System.IntPtr hwnd, int uMsg, System.IntPtr wParam, System.IntPtr lParam) 
        {																		
            const int WM_CLOSE = 0x0010;

            try
            {
                if (uMsg == OBDELIXAdapterManager.msgDeletedProcInHooksChain)
                {

                    if (this.MakeAccordanceOldWinProc(wParam, lParam))
                        return 0;
                    
                    return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);
                }

                switch (uMsg)
                {
                    case Win32API.WM_DESTROY:
                    case WM_CLOSE:
                        // The dialog's own handling runs before the controls are re-enabled and
                        // the hook is removed.
                        int ret = this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);
                        this.SetEnabled(true);
                        this.Disconnect();
                        return ret;

                    default:
                        return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);
                }

            }
            catch 
            {
                return this.CallOldWindowProc(hwnd, uMsg, wParam, lParam);				
            }
		
        }							

        /// <summary>
        /// Containers whose WindowHandle is zero are skipped.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            foreach (EXCommandBarItem item in this.Owner.Owner)
                if (item.HostWindowHWND == this.hostWindowHandle)
                    foreach (EXControlItem controlItem in item)
                        if (!controlItem.Container.WindowHandle.Equals(System.IntPtr.Zero))
                            controlItem.Container.Enabled = enabled;
        }


    }

    #endregion

    #region CommandBar's hook

    /// <summary>
    /// Hooks one command bar window for an EXCommandBarItem. Unlike CustomHook, it restores the
    /// saved procedure without checking the chain. The timer is created only when the first
    /// connection succeeds; each tick first disables it, so once started it searches once, 50 ms
    /// later.
    /// </summary>
    internal class EXCommandBarHook: System.IDisposable
    {
        private bool				disposed;	
        private bool isWindowUnicode;
        private bool hidden;
        private System.IntPtr _windowHWND = System.IntPtr.Zero;
        private System.IntPtr _windowDefProc = System.IntPtr.Zero;
        private EXCommandBarItem owner;
        private Win32API.WindowsProc _windowWndProc;
			
        /// <summary>
        /// Result slot filled by EnumChildWindowsCallback; it is zero when no search has matched.
        /// </summary>
        private System.IntPtr hwndCommandBar = System.IntPtr.Zero;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// The bar name the callback matches; the show handling copies it from the owner before
        /// each search, and the timer's search reuses it.
        /// </summary>
        private string commandBarName = string.Empty;

        /// <summary>
        /// Any exception during setup is swallowed, which can leave the hook partly built.
        /// </summary>
        internal EXCommandBarHook(EXCommandBarItem owner, System.IntPtr commandBarHWND)
        {
            try
            {
                disposed = false;
                hidden = false;
                isWindowUnicode = false;
                this.owner = owner;
                ConnectTo(commandBarHWND);
                if (_windowDefProc != System.IntPtr.Zero)
                {
                    this.timer = new System.Windows.Forms.Timer();
                    this.timer.Enabled = false;
                    this.timer.Interval = 50;                
                    this.timer.Tick += new System.EventHandler(this.timerElapsed);
                }
            }
            catch {}
        }

        /// <summary>
        /// The finalizer runs the same Dispose as explicit disposal; the disposed flag turns a
        /// second call into a no-op.
        /// </summary>
        ~EXCommandBarHook()
        {            
            try
            {
                Dispose();
            }
            catch {}
        }

        public virtual void Dispose()
        {
            try
            {
                if (!this.disposed)
                {
                    this.disposed = true;                    
                    if (timer != null)
                        this.timer.Dispose();
                    // With owner cleared, a message still arriving fails on owner in the window
                    // procedure, and its catch still forwards the message to the saved procedure.
                    owner = null;
                    Disconnect();
                }                
                System.GC.SuppressFinalize(this);
            }
            catch {}
        }

        /// <summary>
        /// Searches the host window's children for an MSOCOMMANDBAR window with the remembered
        /// name. Failing that, it enumerates with a null parent, where the callback also requires
        /// the window's parent to be the host. On success it hooks the found window, gives its
        /// handle to the owner and shows the item.
        /// </summary>
        private void timerElapsed(object sender, System.EventArgs e)
        {
            timer.Enabled = false;

            Win32API.EnumChildWindows(owner.HostWindowHWND, new ObroVik.ToolbarControls.Win32API.EnumChildWindowsDelegate (EnumChildWindowsCallback), 0); 

            if (hwndCommandBar == System.IntPtr.Zero) 
                Win32API.EnumChildWindows(System.IntPtr.Zero, new ObroVik.ToolbarControls.Win32API.EnumChildWindowsDelegate (EnumChildWindowsCallback), owner.HostWindowHWND.ToInt32()); 
		
            if (hwndCommandBar != System.IntPtr.Zero)
            {
                this.timer.Enabled = false;
                this.ConnectTo(hwndCommandBar);
                this.owner.CommandBarHWND = hwndCommandBar;
                this.owner.Show();                
            }
        }

        /// <summary>
        /// Disconnects first and makes a fresh delegate each time, then records whether the bar is
        /// invisible at connect time. If the current procedure reads as zero, the handle is kept
        /// but nothing is installed, and Disconnect skips it later.
        /// </summary>
        internal void ConnectTo(System.IntPtr commandBarHWND)
        {
            try
            {
                Disconnect();
                this._windowWndProc = new ObroVik.ToolbarControls.Win32API.WindowsProc(this.CommandBarWindowWndProc);
                this._windowHWND = commandBarHWND;
                this.isWindowUnicode = Win32API.IsWindowUnicode(this._windowHWND);
                if (this.isWindowUnicode)
                {
                    _windowDefProc = (System.IntPtr)Win32API.GetWindowLongW(this._windowHWND, Win32API.GWL_WNDPROC);
                    if (this._windowDefProc != System.IntPtr.Zero)
                    {
                        Win32API.SetWindowLongW(this._windowHWND, Win32API.GWL_WNDPROC, this._windowWndProc);
                        this.hidden = !Win32API.IsWindowVisible(this._windowHWND);
                    }
                }
                else
                {
                    _windowDefProc = (System.IntPtr)Win32API.GetWindowLong(this._windowHWND, Win32API.GWL_WNDPROC);
                    if (this._windowDefProc != System.IntPtr.Zero)
                    {
                        Win32API.SetWindowLong(this._windowHWND, Win32API.GWL_WNDPROC, this._windowWndProc);						
                        this.hidden = !Win32API.IsWindowVisible(this._windowHWND);
                    }
                }
            }
            catch {}	
        }

        /// <summary>
        /// Only the handle is cleared. _windowDefProc keeps its value, and the window procedure
        /// still forwards to it after disconnecting on the destroy and lost-bar paths.
        /// </summary>
        internal void Disconnect()
        {	

            try
            {			
                if (this._windowHWND != System.IntPtr.Zero && this._windowDefProc != System.IntPtr.Zero)
                {
                    if (this.isWindowUnicode)
                        Win32API.SetWindowLongW(this._windowHWND, Win32API.GWL_WNDPROC, (int)this._windowDefProc);
                    else
                        Win32API.SetWindowLong(this._windowHWND, Win32API.GWL_WNDPROC, (int)this._windowDefProc);					
                    this._windowHWND = System.IntPtr.Zero;
                }
            }
            catch {}
        }		

        /// <summary>
        /// Returning false stops the enumeration at the first match. Class names are compared in
        /// upper case and window text exactly. A zero lParam accepts any match; a nonzero one
        /// requires the parent handle as an int to equal it, so 416 accepts only bars whose parent
        /// is 0x1A0.
        /// </summary>
        private bool EnumChildWindowsCallback(System.IntPtr hwnd, int lParam) 
        {
            System.Text.StringBuilder className = new System.Text.StringBuilder(260);
            System.Text.StringBuilder wndName = new System.Text.StringBuilder(260);
            Win32API.GetClassName(hwnd, className, 260);
            Win32API.GetWindowText(hwnd, wndName, 260);            
            if (className.ToString().ToUpper() == "MSOCOMMANDBAR" && wndName.ToString() == commandBarName)
            {
                if (lParam != 0)
                {
                    if (Win32API.GetParent(hwnd).ToInt32() == lParam)
                    {
                        this.hwndCommandBar = hwnd;
                        return false;
                    }
                }
                else
                {
                    this.hwndCommandBar = hwnd;
                    return false;
                }
            }

            return true;
        }
              
        /// <summary>
        /// Every branch forwards to the procedure saved when the message came, including the catch.
        /// </summary>
        private int CommandBarWindowWndProc(System.IntPtr hwnd, int uMsg, System.IntPtr wParam, System.IntPtr lParam)
        {
            const int WM_WINDOWPOSCHANGED = 0x0047;
            System.Text.StringBuilder wndName;
            Win32API.WINDOWPOS pos;
            bool isConnected;
            // ConnectTo may move the hook to another window meanwhile; this window's message still
            // goes to this window's own procedure.
            System.IntPtr windowDefProc = this._windowDefProc;

            try 
            {				
                wndName = null;
				
                switch (uMsg)
                {
                    // Skipped while the item's owner is adding; otherwise SizeChanged runs only
                    // when the window text still equals the item's bar name.
                    case Win32API.WM_SIZE:
                        if (!this.owner.Owner.adding)
                        {
                            wndName = new System.Text.StringBuilder(260);
                            Win32API.GetWindowText(hwnd, wndName, 260);
                            if (owner.CommandBarName == wndName.ToString())
                                this.owner.SizeChanged();
                        }
                        return Win32API.CallWindowProc(this._windowDefProc, hwnd, uMsg, wParam, lParam);
                    
                    case WM_WINDOWPOSCHANGED:
                        // lParam points at the WINDOWPOS that comes with this message; its flags
                        // say whether the window is being hidden or shown.
                        pos = (Win32API.WINDOWPOS)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(Win32API.WINDOWPOS));
                        if ((pos.flags & Win32API.SWP_HIDEWINDOW) == Win32API.SWP_HIDEWINDOW)
                        {
                            // IsConnected is read by late binding on the command bar object; only
                            // when it is true does the hide mark the hook hidden and hide the
                            // item.
                            isConnected = (bool)owner.CommandBar.GetType().InvokeMember("IsConnected", System.Reflection.BindingFlags.GetProperty, null, owner.CommandBar, null);
                            // когда командбар прячется при перетаскивании, это не настоящее скрытие - оно сопровождается коннектом-дисконнектом
                            if (isConnected)
                            {
                                this.hidden = true;
                                this.owner.Hide(true);							
                            }
                        }
                        // If the window text no longer equals the item's bar name, this window now
                        // belongs to another bar. The item's bar is then searched for among the
                        // host's children and the hook moves there; if none is found, the hook
                        // unhooks and starts the one-shot timer.
                        if ((pos.flags & Win32API.SWP_SHOWWINDOW) == Win32API.SWP_SHOWWINDOW)
                        {
                            this.hidden = false;

                            wndName = new System.Text.StringBuilder(260);
                            Win32API.GetWindowText(hwnd, wndName, 260);
                            if (this.owner.CommandBarName != wndName.ToString())
                            {
                                this.hwndCommandBar = System.IntPtr.Zero;									
                                this.commandBarName = owner.CommandBarName;
                                Win32API.EnumChildWindows(owner.HostWindowHWND, new ObroVik.ToolbarControls.Win32API.EnumChildWindowsDelegate (this.EnumChildWindowsCallback), 0); 												

                                if (hwndCommandBar != System.IntPtr.Zero)
                                {
                                    // The hook moves off this window here; this message is still
                                    // forwarded below through the local copy of the saved
                                    // procedure.
                                    this.ConnectTo(hwndCommandBar);
                                    this.owner.CommandBarHWND = hwndCommandBar;
                                }
                                else
                                {
                                    // that means the command bar linked to this
                                    // control is destroyed

                                    // disconnect from here and search for new window
                                    this.Disconnect();
                                    this.timer.Enabled = true;
                                    // _windowDefProc still holds this window's procedure because
                                    // Disconnect does not clear it.
                                    return Win32API.CallWindowProc(this._windowDefProc, hwnd, uMsg, wParam, lParam);
                                }										
                            }
												
                            // Ignore SW_SHOW_Parent						
                            isConnected = (bool)owner.CommandBar.GetType().InvokeMember("IsConnected", System.Reflection.BindingFlags.GetProperty, null, owner.CommandBar, null);
                            // A show while IsConnected is false only marks the hook hidden instead
                            // of showing the item.
                            if (isConnected)							
                                this.owner.Show();
                            else
                                this.hidden = true;
                        }
								
                        return Win32API.CallWindowProc(windowDefProc, hwnd, uMsg, wParam, lParam);
                    // The hook is removed before the item is disposed, and the destroy message
                    // still reaches the saved procedure.
                    case Win32API.WM_DESTROY:
                        this.Disconnect();
                        this.owner.Dispose();
                        return Win32API.CallWindowProc (this._windowDefProc, hwnd, uMsg, wParam, lParam);					

                    default:
                        return Win32API.CallWindowProc (this._windowDefProc, hwnd, uMsg, wParam, lParam);
                }				
            }
            catch
            {
                return Win32API.CallWindowProc (windowDefProc, hwnd, uMsg, wParam, lParam);
            }
        }		
		
        #region Public Properties

        /// <summary>
        /// Set by connecting and by the hide and show handling; callers may also overwrite it.
        /// </summary>
        internal bool Hidden
        {
            get
            {
                return this.hidden;
            }
            set
            {
                this.hidden = value;
            }
        }

        #endregion
    }

    #endregion
}
