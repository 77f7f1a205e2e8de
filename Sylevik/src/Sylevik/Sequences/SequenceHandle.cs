using System.Collections.Concurrent;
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
		/// Sequences of finalized handles. The finalizer runs on the GC thread, so it only queues the
		/// sequence here; the Sequencer disposes it into the shared caches on the main thread.
		/// </summary>
		internal static readonly ConcurrentQueue<Sequence> finalizedSequences = new ConcurrentQueue<Sequence>();
		
		~SequenceHandle() {
			if(disposeOnDestroy && _sequence != null)
				finalizedSequences.Enqueue(_sequence);
		}
		void SetNull(Sequence seq) {
			_sequence = null;
		}
		
		// if you don't want to dispose on destroy, but don't want to keep a reference to the sequence, call this.
		public void Release() {
			// Drops the reference without disposing, so the sequence runs on.
			if(_sequence != null)
				_sequence.onSequenceCompleted -= SetNull;
			_sequence = null;
		}
	}
}
