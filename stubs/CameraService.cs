// Stand-in for the other app's camera control service: it holds the blur setting in memory.
using System.IO;
using System.IO.Pipes;
using System.Text.Json;
using Windows.Foundation.Collections;

namespace BlurSwitchCS.Stubs
{
    public class CameraService
    {
        public const string PipeName = "BlurSwitchCS.CameraControl";

        public static void Main()
        {
            bool blur = false;
            NamedPipeServerStream served = null;
            while (true)
            {
                // Disposing the served instance first would reset the next caller on Linux.
                NamedPipeServerStream server = new NamedPipeServerStream(PipeName, PipeDirection.InOut, 2);
                served?.Dispose();
                server.WaitForConnection();
                StreamReader reader = new StreamReader(server);
                StreamWriter writer = new StreamWriter(server) { AutoFlush = true };
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ValueSet message = JsonSerializer.Deserialize<ValueSet>(line);
                    ValueSet reply = new ValueSet();
                    if (message.TryGetValue("Key", out object key) && key.ToString() == "ToggleBlurSwitch")
                    {
                        blur = !blur;
                        reply.Add("Result", blur ? "BlurOn" : "BlurOff");
                    }
                    writer.WriteLine(JsonSerializer.Serialize(reply));
                }
                served = server;
            }
        }
    }
}
