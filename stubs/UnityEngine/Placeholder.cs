// Stand-in of the Unity engine: filled by the engine work.
