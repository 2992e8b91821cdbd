/*
 * Defines the program's own Exception base, derived from System.Exception and disposable.
 * Dispose(true) runs the cleanup hook and suppresses finalization, following the usual dispose
 * pattern.
 */
using System;
using System.Runtime.InteropServices;

class Exception:System.Exception,IDisposable
{
        protected Exception()
        {
            
        }

        void destroy()
        {

        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
                {
            if (disposing)
            {
                destroy();
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
}
