using System;
using System.Runtime.InteropServices;

namespace UnityAOT
{
/// <summary>
/// Marks a static method that native code calls back through a delegate of the given type, so an
/// ahead-of-time compiler keeps a native entry for it.
/// </summary>
[AttributeUsage( AttributeTargets.Method )]
public class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute( Type type ) { }
}

/// <summary>
/// How native code completes an asynchronous request for an object: its result code, the native
/// object, and the userData that the request carried.
/// </summary>
public delegate void ObjectResultCallback( uint result, IntPtr lresult, IntPtr userData );

/// <summary>
/// A managed class that wraps a native object pointer.
/// </summary>
public interface IWrappedObject
{
	void SetNativePtr( IntPtr self );
	IntPtr GetNativePtr();
}

/// <summary>
/// An asynchronous native request. Its handle travels through native code as userData, and
/// GetMyObject turns it back into the op; FreeHandle releases it once the request is over.
/// </summary>
public class AsyncOp<T> where T : class
{
	private GCHandle m_Handle;

	protected AsyncOp()
	{
		m_Handle = GCHandle.Alloc( this );
	}

	public uint Result { get; protected set; }
	public bool Success { get; protected set; }
	public bool IsComplete { get; protected set; }

	public IntPtr GetHandle()
	{
		return GCHandle.ToIntPtr( m_Handle );
	}

	public static T GetMyObject( IntPtr handle )
	{
		return GCHandle.FromIntPtr( handle ).Target as T;
	}

	public void FreeHandle()
	{
		if( m_Handle.IsAllocated )
		{
			m_Handle.Free();
		}
	}
}

/// <summary>
/// A request whose native result is an object, handed to the callback wrapped in a new T.
/// </summary>
public class GetObjectAsyncOp<T> : AsyncOp<GetObjectAsyncOp<T>> where T : IWrappedObject, new()
{
	public delegate void GetObjectAsyncCallback( T obj, GetObjectAsyncOp<T> op );

	private GetObjectAsyncCallback m_Callback;

	public GetObjectAsyncOp( GetObjectAsyncCallback callback )
	{
		m_Callback = callback;
	}

	/// <summary>
	/// Takes whether the native call started. When it did not, no thunk will come, so the op ends
	/// here as failed and its handle is freed.
	/// </summary>
	public GetObjectAsyncOp<T> Validate( bool started )
	{
		if( !started )
		{
			IsComplete = true;
			Success = false;
			FreeHandle();
		}
		return this;
	}

	public void Complete( uint result, IntPtr lresult )
	{
		Result = result;
		Success = ( result == 0 );
		IsComplete = true;
		T obj = new T();
		obj.SetNativePtr( lresult );
		if( m_Callback != null )
		{
			m_Callback( obj, this );
		}
	}
}
}
