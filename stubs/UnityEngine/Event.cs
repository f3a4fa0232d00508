// Stand-in for UnityEngine's Event: the IMGUI event being handled; with no device, only the repaint of each frame happens.
namespace UnityEngine
{
    public class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type = EventType.Repaint;

        public bool isKey
        {
            get
            {
                return type == EventType.KeyDown || type == EventType.KeyUp;
            }
        }

        public bool isMouse
        {
            get
            {
                return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
            }
        }

        public bool isScrollWheel
        {
            get
            {
                return type == EventType.ScrollWheel;
            }
        }
    }
}
