using System;

// Keeps the last capacity items: once full, each Add drops the oldest.
public class CircularBuffer<T> {

	private T[] items;
	private int start;
	private int count;

	public CircularBuffer(int capacity) {
		items = new T[capacity];
	}

	public void Add(T item) {
		items[(start + count) % items.Length] = item;
		if (count < items.Length) {
			count++;
		} else {
			start = (start + 1) % items.Length;
		}
	}

	// oldest first
	public T[] ToArray() {
		T[] result = new T[count];
		for (int i = 0; i < count; i++) {
			result[i] = items[(start + i) % items.Length];
		}
		return result;
	}
}
