// Stand-in for the SMS gateway at SMS_URL: takes the POST that clsSMS sends (username, password,
// source, dmobile, dlttempid, message), refuses a wrong password, keeps each message as a JSON file
// in its outbox folder and answers with the message id it made and the number.
using System.Text.Json;

namespace TalriNex.StandIns
{
    public static class SmsGateway
    {
        public static void Map(WebApplication app, string password, string outbox)
        {
            Directory.CreateDirectory(outbox);
            app.MapPost("/sms", (HttpContext context) =>
            {
                var query = context.Request.Query;
                if (query["password"] != password)
                    return Results.Text("Error: invalid username or password");

                var messageId = Guid.NewGuid().ToString("N");
                var message = new
                {
                    username = query["username"].ToString(),
                    source = query["source"].ToString(),
                    dmobile = query["dmobile"].ToString(),
                    dlttempid = query["dlttempid"].ToString(),
                    message = query["message"].ToString()
                };
                File.WriteAllText(Path.Combine(outbox, messageId + ".json"), JsonSerializer.Serialize(message));
                return Results.Text($"{messageId}|{message.dmobile}");
            });
        }
    }
}
