/*
 * Two base classes hook objects into shared managers. The body-data detector adds itself to the
 * BodyDataManager singleton, and the gesture responder adds itself to the GestureManager
 * singleton. Both carry an actived flag that starts true, can register from their constructor, and
 * unregister in Destroy. Their detect and gesture handlers are empty, so subclasses supply the
 * behaviour.
 */
using UnityEngine;

namespace AlvoRia
{
	public class BaseBodyDataDetector : IActivable, IBodyDataDetector
	{
		protected bool _actived = true;
		
		/// <summary>
		/// With autoRegister true, the manager gets this object before any subclass constructor
		/// body has run. Pass false and call Register afterwards if the subclass must finish its
		/// setup first.
		/// </summary>
		public BaseBodyDataDetector(bool autoRegister)
		{
			if( autoRegister )	Register();
		}
		
		#region IActivable implementation
		public bool actived
		{
			get
			{
				return _actived;
			}
			set
			{
				_actived = value;
			}
		}
		#endregion

		
		#region IBodyDataDetector implementation
		public virtual void Register ()
		{
			BodyDataManager.GetInstance().AddDetector(this);
		}

        public virtual void Unregister ()
		{
			BodyDataManager.GetInstance().RemoveDetector(this);
		}

		public virtual void Detect (IBodyData bodyData)
		{
		}

		public virtual void Detect2 (IBodyData bodyData)
		{

		}

		public virtual void Destroy()
		{
			Unregister();
		}

		#endregion


	}
	
	public class BaseGestureResponder : IActivable, IGestureResponder
	{
		private bool _actived = true;
		
		public BaseGestureResponder(bool autoRegister)
		{
			if( autoRegister )	Register();
		}
		
		#region IGestureResponder implementation
		public void Register ()
		{
			GestureManager.GetInstance().AddResponder(this);
		}

		public void Unregister ()
		{
			GestureManager.GetInstance().RemoveResponder(this);
		}
		#endregion
		
		#region IActivable implementation
		public bool actived
		{
			get
			{
				return _actived;
			}
			set
			{
				_actived = value;
			}
		}
		#endregion
		
		#region IGestureResponder implementation
		/// <summary>
		/// This method is not virtual, so a subclass cannot override it.
		/// </summary>
		public void HandleGesture (int gestureID)
		{
		}


		#endregion


		#region IGestureResponder implementation
		public void HandleGesture2 (int gestureID)
		{
			
		}
		#endregion

		#region IGestureResponder implementation

        public void Destroy()
        {
            Unregister();
        }

		#endregion


	}
}
