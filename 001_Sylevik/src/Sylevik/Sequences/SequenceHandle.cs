using UnityEngine;

namespace Sylevik.Sequences {
	/// <summary>
	/// Owns a reference to a sequence: replacing or finalizing the handle disposes the sequence,
	/// and completion of the sequence clears the handle.
	/// </summary>
	public class SequenceHandle {
		Sequence _sequence;
		
		public bool disposeOnDestroy = true;
		
		public SequenceHandle() {
			// nothing to do here
		}
		public SequenceHandle(Sequence sequence) {
			_sequence = sequence;
			// Unlike the setter, this constructor does not accept null, because it subscribes
			// without checking.
			_sequence.onSequenceCompleted += SetNull;
		}
		
		public Sequence sequence {
			get { 
				return _sequence;
			}
			set {
				if (_sequence == value) return;
				
				// Assigning a new sequence disposes the previous one, and its completion event
				// then runs SetNull on this handle.
				if(_sequence != null)
					_sequence.Dispose();
				
				_sequence = value;
				
				if(_sequence != null)
					_sequence.onSequenceCompleted += SetNull;
			}
		}
		
		/// <summary>
		/// The finalizer runs on the GC thread and disposes into shared static caches.
		/// </summary>
		~SequenceHandle() {
			if(disposeOnDestroy && _sequence != null)
				_sequence.Dispose();
		}
		void SetNull(Sequence seq) {
			_sequence = null;
		}
		
		// if you don't want to dispose on destroy, but don't want to keep a reference to the sequence, call this.
		public void Release() {
			// Going through the setter disposes the current sequence before the field is cleared.
			sequence = null;
		}
	}
}
