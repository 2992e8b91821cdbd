/*
 * Error thrown by the stream and HTTP code, derived from the program's Exception; its own Dispose
 * runs the cleanup hook.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

class IOException:Exception,IDisposable
{

	/*constructor*/
	public IOException(){}
void release()
 	{
	}

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                release();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
}
