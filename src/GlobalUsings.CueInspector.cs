// CueInspectorVM names the render view parameters of Pro.Interprocess without its namespace.
global using CreateRenderViewParameters = Pro.Interprocess.CreateRenderViewParameters;
global using DestroyRenderViewParameters = Pro.Interprocess.DestroyRenderViewParameters;
