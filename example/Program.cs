// Example host: saves two feedback items for a new application and prints what the module lists,
// each call in its own DI scope as a web request has it.
using GALREVAN.BaseFeedback.Business;
using GALREVAN.BaseFeedback.Business.Models;
using GALREVAN.BaseFeedback.Example;
using GALREVAN.BaseService.DB;
using GALREVAN.BaseService.Entities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

// The content root is set to the output folder, so appsettings.json and its connection string are
// read from beside the binaries, not from the working directory.
var builder = Host.CreateApplicationBuilder(new HostApplicationBuilderSettings { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.Services.AddFeedbackHost(builder.Configuration);
using var host = builder.Build();

using (var scope = host.Services.CreateScope())
{
    // EnsureCreated builds the database and tables from the model only when the database is
    // missing. It applies no migrations and leaves an existing schema as it is.
    scope.ServiceProvider.GetRequiredService<BaseServiceDbContext>().Database.EnsureCreated();
}

var applicationId = Guid.NewGuid();
var userId = Guid.NewGuid();
using (var scope = host.Services.CreateScope())
{
    // Both items go in through the array overload under one application and one user, and neither
    // carries an Id.
    await scope.ServiceProvider.GetRequiredService<IFeedbackService>().SaveAsync(applicationId, new[]
    {
        new FeedbackEntity { Subject = "Login page", Content = "The login button is hidden on small screens.", Username = "anna" },
        new FeedbackEntity { Subject = "Reports", Content = "Please add an export to CSV.", Username = "ben" },
    }, userId);
}

using (var scope = host.Services.CreateScope())
{
    // This runs in a fresh scope, so the list comes from a new DbContext and not from entities
    // tracked while saving. An empty query model sets no filters.
    var feedbacks = await scope.ServiceProvider.GetRequiredService<IFeedbackService>().ListAllAsync(applicationId, new FeedbackQueryModel());
    Console.WriteLine($"Feedback of application {applicationId}:");
    foreach (var feedback in feedbacks)
    {
        // CreatedOnDate is nullable, and a null value prints as an empty string in the
        // interpolation.
        Console.WriteLine($"{feedback.CreatedOnDate:u}  {feedback.Username}: {feedback.Subject} - {feedback.Content}");
    }
}
