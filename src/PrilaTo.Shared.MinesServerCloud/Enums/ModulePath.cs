namespace PrilaTo.Shared.MinesServerCloud.Enums;

/// <summary>
/// Folder a module file is installed into. SelvaVel is the share's PrilaTo folder and Easyjob the
/// host program's installation folder: other spellings of the same members.
/// </summary>
public enum ModulePath
{
    SharedModule,
    Report,
    SharedData,
    EasyjobInstall,
    PrilaToInstall,
    UserCustomizing,
    SharedCustomizing,

    SelvaVel = SharedModule,
    Easyjob = EasyjobInstall
}
