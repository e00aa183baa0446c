/// <summary>
/// A camera of a cutscene: a cutscene object on the object that carries the camera and its image
/// effects, which the camera's subclasses drive.
/// </summary>
public class CutsceneCamera : CutsceneObject
{
}
