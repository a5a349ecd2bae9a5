using UnityEngine;

// Callback types shared by the screens, pools and touch input.

public delegate void OnWhateverDelegate();

public delegate void OnSimpleMessageDelegate(object sender);

public delegate void OnButtonDelegate(int index);

public delegate void OnTouchBeganDelegate(Vector2 position);

public delegate void OnSetItemDelegate(UISmartScrollItem item);

public delegate void OnPoolObjectReturnDelegate<T>(T poolObject);
