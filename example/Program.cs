// The library's example: stores an occasion for the event it is given and prints the event's
// occasions.
// Usage: Example <event id> <host user id> <table type id> <folder with defaults/<event type>/-100/>
using System;
using Event;

int eventId = int.Parse(args[0]);
EventMgntXMLJson events = new EventMgntXMLJson();
Console.WriteLine(events.StoreEventMaster(0, new DateTime(2027, 6, 12), new DateTime(1900, 1, 1, 18, 30, 0),
    "Reception", "Dinner and dance", int.Parse(args[1]), int.Parse(args[2]), 10, 8, "Grand Hall", "1 Main Street",
    eventId, "", args[3] + "/occasions", args[3] + "/defaults"));
Console.WriteLine(events.EventMasterJson(eventId));
