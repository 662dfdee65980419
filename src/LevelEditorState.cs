/// <summary>
/// Level editor actions and modes, with NONE between SAVE and UPLOAD.
/// </summary>
public enum LevelEditorState
{
   ADD,
   REMOVE,
   REMOVE_ALL,
   EDIT,
   PLAY,
   OPEN,
   SAVE,
   NONE,
   UPLOAD,
   RESET
}
