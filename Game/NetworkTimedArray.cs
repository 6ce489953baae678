using UnityEngine;
using System.Collections;
using System.Collections.Generic; // allows collections classes
using System.Linq; // allows intermediate collections (collections of retrieved data) for 3.5 compiler
using System.Threading;
using Wintellect.PowerCollections;

/// <summary>
/// Network timed array. A network timed collection.
/// </summary>
public class NetworkTimedArray<T> : IEnumerable, ICollection {

	/// <summary>
	/// The default operation delay.
	/// </summary>
	public const double defaultOperationDelay = 0.15;

	/*
		Handlers
	 */
	public delegate double CurrentNetworkTime();
	/// <summary>
	/// Network handler.
	/// </summary>
	/// <param name="operationTime">Operation time.</param>
	/// <param name="data">Data.</param>
	public delegate void NetworkHandler(double operationTime, object data);

	/// <summary>
	/// Pushed.
	/// </summary>
	public NetworkHandler Pushed;
	/// <summary>
	/// Cleared.
	/// </summary>
	public NetworkHandler Cleared;
	/// <summary>
	/// Popped.
	/// </summary>
	public NetworkHandler Popped;
	/// <summary>
	/// Trimmed.
	/// </summary>
	public NetworkHandler Trimmed;
	/// <summary>
	/// Peeked.
	/// </summary>
	public NetworkHandler Peeked;
	
	/// <summary>
	/// The invalid.
	/// </summary>
	public T Invalid;
	private object _syncRoot;

	/// <summary>
	/// The inner array.
	/// </summary>
	protected OrderedMultiDictionary<TimedOrderedKey, T> _innerArray;
	/// <summary>
	/// Read on every access. Delays passed to Push are added to its value, so they share its unit.
	/// </summary>
	private CurrentNetworkTime _getNetworkTime;

	/// <summary>
	/// Tie-breaker for equal times and the source of the visible order. It is never reset.
	/// </summary>
	private int insertIndex;

	/// <summary>
	/// Timed ordered key.
	/// </summary>
	public class TimedOrderedKey {
		/// <summary>
		/// The time.
		/// </summary>
		public double time;
		/// <summary>
		/// The index.
		/// </summary>
		public int index;

		/// <summary>
		/// Timed order key Constructor with 2 parameters.
		/// </summary>
		/// <param name="_time">Time.</param>
		/// <param name="_index">Index.</param>
		public TimedOrderedKey (double _time, int _index) {
			time = _time;
			index = _index;
		}
	}

	/// <summary>
	/// Hash code comparer.
	/// </summary>
	public class HashCodeComparer<T1> : IComparer<T1> {

		/// <summary>
		/// Initializes a new instance of the <see cref="NetworkTimedArray`1+HashCodeComparer`1"/> class.
		/// </summary>
		public HashCodeComparer () {
		}

		/// <summary>
		/// Compare the specified x and y.
		/// </summary>
		/// <param name="x">The first value.</param>
		/// <param name="y">The second value.</param>

		public int Compare (T1 x, T1 y) {
			// Distinct values with the same hash code compare equal here.
			if (x.GetHashCode () == y.GetHashCode ()) {
				return 0;
			}
			if (x.GetHashCode () < y.GetHashCode ()) {
				return -1;
			}
			return 1;
		}
	}

	/// <summary>
	/// Timed ordered comparer.
	/// </summary>
	public class TimedOrderedComparer : IComparer<TimedOrderedKey> {

		/// <summary>
		/// Initializes a new instance of the <see cref="NetworkTimedArray`1+TimedOrderedComparer"/> class.
		/// </summary>
		public TimedOrderedComparer () {
		}

		/// <summary>
		/// Compare the specified x and y.
		/// </summary>
		/// <param name="x">The first key.</param>
		/// <param name="y">The second key.</param>
		public int Compare (TimedOrderedKey x, TimedOrderedKey y) {
			if (x.time == y.time) {
				if (x.index == y.index) {
					return 0;
				}
				if (x.index < y.index) {
					return -1;
				}
				return 1;
			}
			if (x.time < y.time) {
				return -1;
			}
			return 1;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="NetworkTimedArray`1"/> class.
	/// </summary>
	/// <param name="timeFunc">Time func.</param>
	public NetworkTimedArray (CurrentNetworkTime timeFunc) {
		_getNetworkTime = timeFunc;
		// Keys sort by time, then by insert index, so every push gets its own key holding one
		// value. That is why reads take First() of each value collection. Values are matched only
		// by hash code.
		_innerArray = new OrderedMultiDictionary<TimedOrderedKey, T> (true, new TimedOrderedComparer (), new HashCodeComparer<T> ());
	}
	
	object ICollection.SyncRoot { 
		get { 
			if (_syncRoot == null) { 
				// CompareExchange lets concurrent first calls settle on one lock object.
				Interlocked.CompareExchange (ref _syncRoot, new object (), null); 
			} 
			return _syncRoot; 
		} 
	}

	/// <summary>
	/// Gets or sets the <see cref="NetworkTimedArray`1"/> at the specified index.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <returns>The <see cref="NetworkTimedArray`1"/>.</returns>
	public virtual T this [int index] {
		get {
			// Only entries whose time is strictly before now are visible, and they are numbered in
			// push order, not by time. The time function is called once per entry while filtering.
			List<ICollection<T>> pairs = (from keyValuePair in _innerArray 
			                               where keyValuePair.Key.time < _getNetworkTime ()
			                               orderby keyValuePair.Key.index
			                               select keyValuePair.Value).ToList ();
			// An index outside the visible range throws.
			return pairs[index].First ();
		}
		set {
			// The visible entry at index takes the value and keeps its time and place; no Pushed
			// event is raised.
			KeyValuePair<TimedOrderedKey, ICollection<T>> pair = (from keyValuePair in _innerArray 
			                                                      where keyValuePair.Key.time < _getNetworkTime ()
			                                                      orderby keyValuePair.Key.index
			                                                      select keyValuePair).ToList () [index];
			_innerArray.Remove (pair.Key, pair.Value.First ());
			_innerArray.Add (pair.Key, value);
		}
	}

	/// <summary>
	/// Gets the length of the collection.
	/// </summary>
	/// <value>The length.</value>
	public virtual int length {
		get {
			List<ICollection<T>> pairs = (from keyValuePair in _innerArray 
				where keyValuePair.Key.time < _getNetworkTime ()
				select keyValuePair.Value).ToList ();
			return pairs.Count;
		}
	}


	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <value>The count.</value>
	public virtual int Count {
		get {
			return length;
		}
	}

	/// <summary>
	/// Push the specified value and operationDelay.
	/// </summary>
	/// <param name="value">Value you want to push.</param>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual void Push (T value, double operationDelay) {
		// Example: at network time 10.0 with the default 0.15 delay the key time is 10.15, and the
		// entry shows once the clock passes 10.15. Pushed gets this absolute time.
		double operationTime = _getNetworkTime () + operationDelay;
		TimedOrderedKey key = new TimedOrderedKey (operationTime, insertIndex++);
		_innerArray.Add (key, value);
		if (Pushed != null) {
			Pushed (operationTime, value);
		}
	}

	/// <summary>
	/// Push the specified value.
	/// </summary>
	/// <param name="value">Value you want to push.</param>
	public virtual void Push (T value) {
		Push (value, defaultOperationDelay);
	}

	/// <summary>
	/// Add the specified value and operationDelay.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual void Add (T value, double operationDelay) {
		Push (value, operationDelay);
	}

	/// <summary>
	/// Add the specified value.
	/// </summary>
	/// <param name="value">Value.</param>
	public virtual void Add (T value) {
		Push (value, defaultOperationDelay);
	}

	/// <summary>
	/// Removes at index and operationDelay.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual void RemoveAt (int index, double operationDelay) {
		// The index counts the visible entries, as the indexer does. The entry is removed at once
		// and no event is raised, so the delay plays no part.
		List<KeyValuePair<TimedOrderedKey, ICollection<T>>> removalPairs = (from keyValuePair in _innerArray 
		                                                                   where keyValuePair.Key.time < _getNetworkTime ()
		                                                                   orderby keyValuePair.Key.index
		                                                                   select keyValuePair).ToList ();
		T removedItem = removalPairs [index].Value.First ();
		_innerArray.Remove (removalPairs [index].Key, removedItem);
	}

	/// <summary>
	/// Removes at index.
	/// </summary>
	/// <param name="index">Index.</param>
	public virtual void RemoveAt (int index) {
		RemoveAt (index, defaultOperationDelay);
	}

	/// <summary>
	/// Clear the specified operationDelay.
	/// </summary>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual void Clear (double operationDelay) {
		// Pending entries are dropped as well. Cleared gets the delay itself, not an absolute
		// time, and insertIndex keeps counting.
		_innerArray.Clear ();
		if (Cleared != null) {
			Cleared (operationDelay, null);
		}
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public virtual void Clear () {
		Clear (defaultOperationDelay);
	}

	/// <summary>
	/// Gets the enumerator.
	/// </summary>
	/// <returns>The enumerator.</returns>
	public virtual IEnumerator GetEnumerator () {
		List <T> pairs = (from keyValuePair in _innerArray 
		                               where keyValuePair.Key.time < _getNetworkTime ()
		                               orderby keyValuePair.Key.index
		                               select keyValuePair.Value.First ()).ToList ();
		return pairs.GetEnumerator ();
	}

	/// <summary>
	/// Copies to.
	/// </summary>
	/// <param name="array">Array.</param>
	/// <param name="index">Index.</param>
	public virtual void CopyTo (System.Array array, int index) {
		T[] pairs = (from keyValuePair in _innerArray 
		                          where keyValuePair.Key.time < _getNetworkTime ()
		                          orderby keyValuePair.Key.index
		                          select keyValuePair.Value.First ()).ToArray ();
		pairs.CopyTo (array, index);
	}

	/// <summary>
	/// Check this instance.
	/// </summary>
	public virtual T Check () {
		List <ICollection<T>> pairs = (from keyValuePair in _innerArray 
		                               where keyValuePair.Key.time < _getNetworkTime ()
		                               orderby keyValuePair.Key.index
		                               select keyValuePair.Value).ToList ();
		if (pairs.Count > 0) {
			// Newest visible entry in push order. No event is raised.
			return pairs [pairs.Count - 1].First ();
		}
		return Invalid;
	}

	/// <summary>
	/// Get the specified length and operationDelay.
	/// </summary>
	/// <param name="length">Length.</param>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual T[] Get (int length, double operationDelay = defaultOperationDelay) {
		T[] retdata = new T[length];
		// Newest first. Slots past the visible count keep default(T).
		for (int i = 0, ilen = Mathf.Min(Count, length); i < ilen; i++) {
			retdata[i] = this[Count - 1 - i];
		}
		if (Peeked != null) {
			Peeked (operationDelay, retdata);
		}
		return retdata;
	}
	

	/// <summary>
	/// Pop the specified operationDelay.
	/// </summary>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual T Pop (double operationDelay = defaultOperationDelay) {
		// Takes the newest visible entry out. Popped gets the delay, not an absolute time.
		if (Count == 0) return Invalid;
		T popped = this[Count - 1];
		RemoveAt (Count - 1, 0);
		if (Popped != null) {
			Popped (operationDelay, popped);
		}
		return popped;
	}
	
	/// <summary>
	/// Trim the specified length and operationDelay.
	/// </summary>
	/// <param name="length">Length.</param>
	/// <param name="operationDelay">Operation delay.</param>
	public virtual void Trim (int length, double operationDelay = defaultOperationDelay) {;
		int newLength = Mathf.Min (Count, length);
		for (int i = Count - newLength; i > 0; i--) RemoveAt (0, 0);
		if (Trimmed != null) {
			Trimmed (operationDelay, length);
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is synchronized.
	/// </summary>
	/// <value><c>true</c> if this instance is synchronized; otherwise, <c>false</c>.</value>
	public virtual bool IsSynchronized {
		get {
			// Callers must lock SyncRoot themselves.
			return false;
		}
	}
}
