// Stand-in for the Unity engine: see README.
