namespace Galnovo
{
    /// <summary>
    /// Names the part of the game a log message comes from. Log skips messages whose tag is
    /// blacklisted, and for warnings and errors writes "[@WhoString]" when Who names someone.
    /// </summary>
    public class LogTag
    {
        public enum LogWho
        {
            Nothing,
            Tag,
        }

        public static readonly LogTag Default = new LogTag("Default", LogWho.Nothing);
        public static readonly LogTag Localization = new LogTag("Localization", LogWho.Tag);
        public static readonly LogTag Animation = new LogTag("Animation", LogWho.Tag);
        public static readonly LogTag Net = new LogTag("Net", LogWho.Tag);
        public static readonly LogTag NetTransformSync = new LogTag("NetTransformSync", LogWho.Tag);
        public static readonly LogTag NetViewId = new LogTag("NetViewId", LogWho.Tag);

        public string Name { get; private set; }
        public LogWho Who { get; private set; }

        public string WhoString
        {
            get { return Who == LogWho.Tag ? Name : ""; }
        }

        private LogTag(string name, LogWho who)
        {
            Name = name;
            Who = who;
        }
    }
}
