// Prints the status code returned by one ToggleBlurSwitch.Switch call.
System.Console.WriteLine(BlurSwitchCS.ToggleBlurSwitch.Switch());
