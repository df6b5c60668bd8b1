using System.Collections.Generic;

//A list with a movable cursor and a custom quicksort.
public class FlexList : List<object> {

	/// <summary>
	/// Cursor position; -1 after navigating an empty list. Add, Insert and Remove do not adjust it.
	/// </summary>
	protected int currIndex;

	public delegate bool DelegateLeq(object a, object b);

	public FlexList() {
	}

	public object Get(int index){
		return this[index];
	}

	//moves the cursor onto the given element (or to the first one if null)
	public object SetElementAnchor(object o){
		if (o == null)
			return FirstElement();

		// IndexOf gives -1 for an absent element, so the indexer then throws.
		currIndex = IndexOf(o);
		return this[currIndex];
	}

	public object FirstElement(){
		if (Count == 0){
			currIndex = -1;
			return null;
		}
		currIndex = 0;
		return this[0];
	}

	public object CurrentElement(){
		return this[currIndex];
	}

	public object LastElement(){
		if (Count == 0){
			currIndex = -1;
			return null;
		}
		currIndex = Count - 1;
		return this[Count - 1];
	}

	//wraps around to the first element at the end
	public object NextElement(){
		if (Count == 0){
			currIndex = -1;
			return null;
		}
		if (currIndex < Count - 1){
			currIndex++;
			return this[currIndex];
		}
		return FirstElement();
	}

	//wraps around to the last element at the start
	public object PrevElement(){
		if (Count == 0){
			currIndex = -1;
			return null;
		}
		if (currIndex > 0){
			currIndex--;
			return this[currIndex];
		}
		return LastElement();
	}

	public int GetCurrentIndex(){
		return currIndex;
	}

	/// <summary>
	/// Leq(a, b) must be true when a may sort at or before b. Both scans stop on pivot-equal
	/// elements, which keeps them inside head..tail.
	/// </summary>
	public void Sort(DelegateLeq Leq){
		Sort_aux(0, Count - 1, Leq);
	}

	private void Sort_aux(int head, int tail, DelegateLeq Leq){
		if (head >= tail)
			return;

		object pivot = this[(head + tail) / 2];
		int left = head - 1;
		int right = tail + 1;

		do {
			do {
				left++;
			} while (!Leq(pivot, this[left]));

			do {
				right--;
			} while (!Leq(this[right], pivot));

			if (left < right)
				Swap(left, right);
		} while (left < right);

		// When the scans meet, that element equals the pivot and is already in place, so both
		// halves exclude it.
		if (left == right){
			Sort_aux(head, right - 1, Leq);
			Sort_aux(left + 1, tail, Leq);
		} else {
			Sort_aux(head, right, Leq);
			Sort_aux(left, tail, Leq);
		}
	}

	private void Swap(int i, int j){
		object tmp = this[i];
		this[i] = this[j];
		this[j] = tmp;
	}
}
