using System.Collections.Generic;

/// <summary>
/// Fixed-capacity ring buffer. Once the list is full, Enqueue writes over the slot at _endIndex.
/// </summary>
public class CircleQueue<T> where T : class
{
    private List<T> _list;
    private int _currentIndex;
    public int _firstIndex;
    public int _endIndex;
    private int _capacity;

    public CircleQueue(int capacity) 
    {
        _capacity = capacity;
        _endIndex = 0;
        
        _list = new List<T>(capacity);
    }

    // Adds an item to the end of the Queue
    // Removes it from the beginning if MaxSize is reached
    public void Enqueue(T obj)
    {
        if (_list.Count < _capacity)
        {
            // The list grows only until it reaches capacity; after that, slots are reused by
            // index.
            _list.Add(obj);
        }
        else
        {
            _list[_endIndex] = obj;
        }

        _endIndex++;
        // Wraps around; with capacity 3 the index goes 0, 1, 2, 0. Capacity must be positive,
        // because zero makes this modulo throw DivideByZeroException.
        _endIndex %= _capacity;

        if (_endIndex == _firstIndex)
        {
            _firstIndex++;
            _firstIndex %= _capacity;
        }
    }

    // Looks at the item at the beginning
    // while leaving it in the Queue
    public T Peek()
    {
        return _list[_firstIndex];
    }

    public T End()
    {
        // Returns the item the last Enqueue wrote, at the end of the Queue.
        return _list[(_endIndex + _capacity - 1) % _capacity];
    }

    // Gets the item from the beginning 
    // AND removes it from the Queue
    public T Dequeue() 
    {
        T value = Peek();

        _firstIndex++;
        _firstIndex %= _capacity;

        return value;
    }

    // Checks if the Queue is full
    public bool IsFull()
    {
        if (_firstIndex == 0 && _endIndex == _capacity -1)
        {
            return true;
        }
        else if (_firstIndex > _endIndex)
        {
            return _endIndex + 1 == _firstIndex;
        }
        else
        {
            return false;
        }
    }

    // Empty
    public bool IsEmpty() 
    {
        return _firstIndex == _endIndex;
    }
}
