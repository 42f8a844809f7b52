// Stand-in for the registry's web service (api.php, login.php, send-password-reset.php), which this
// repository does not hold. Written from its callers, Models/Repository.cs and Login.xaml.cs: it
// keeps the user, the companies and the members in memory, loaded at start from data.json.
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

const string Active = "Ενεργός";
const string Inactive = "Μη ενεργός";

var app = WebApplication.CreateBuilder(args).Build();
if (string.IsNullOrEmpty(app.Configuration["urls"]))
    app.Urls.Add("http://localhost:5080");

var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
var data = JsonSerializer.Deserialize<RegistryData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), options);
var members = data.Members;
members.ForEach(m => m.Status = StatusOf(m.Status));
var gate = new object();

app.MapPost("/login.php", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    return IsUser(form["email"], form["password"]) ? Results.Ok() : Results.Unauthorized();
});

app.MapPost("/send-password-reset.php", async (HttpRequest request) =>
{
    string email = (await request.ReadFormAsync())["email"];
    if (!string.Equals(email, data.User.Email, StringComparison.OrdinalIgnoreCase))
        return Results.NotFound();
    Console.WriteLine($"A password reset mail goes to {email}.");
    return Results.Ok();
});

app.MapMethods("/api.php", ["GET", "POST"], async (HttpRequest request) =>
{
    if (!IsAuthorized(request.Headers.Authorization.ToString()))
        return Results.Unauthorized();
    var form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
    string Field(string name) => request.Query.ContainsKey(name) ? request.Query[name] : form[name];

    lock (gate)
    {
        switch (Field("action"))
        {
            case "getAllMembers":
                return Listed<Member>(Field("sortColumn") switch
                {
                    "MemberNumber" => members.OrderBy(m => m.MemberNumber),
                    "LastName" => members.OrderBy(m => m.LastName, StringComparer.CurrentCulture),
                    "Company" => members.OrderBy(m => m.Company, StringComparer.CurrentCulture),
                    _ => members
                });
            case "getAllActiveMembers":
                return Listed(members.Where(m => m.Status == Active));
            case "getAllInactiveMembers":
                return Listed(members.Where(m => m.Status != Active));
            case "getAllCompanies":
                return Listed(data.Companies);
            case "getCompanyAutoCompleteExistingInMembers":
                return Listed(members.Select(m => m.Company).Where(c => !string.IsNullOrWhiteSpace(c)).Distinct());
            case "addMember":
                var newMember = JsonSerializer.Deserialize<Member>(Field("newMember"), options);
                if (string.IsNullOrWhiteSpace(newMember.FirstName) || string.IsNullOrWhiteSpace(newMember.LastName))
                    return Results.Json(new { status = "error", message = "Το όνομα και το επώνυμο είναι υποχρεωτικά." });
                newMember.MemberNumber = 0;
                Add(newMember);
                return Results.Json(new { status = "success" });
            case "updateMember":
                var updated = JsonSerializer.Deserialize<Member>(Field("updatedMember"), options);
                var stored = members.Find(m => m.MemberNumber == updated.MemberNumber);
                if (stored == null)
                    return Results.NotFound();
                Merge(stored, updated);
                return Results.Ok();
            case "deleteMember":
                return members.RemoveAll(m => m.MemberNumber.ToString() == Field("memberId")) > 0 ? Results.Ok() : Results.NotFound();
            case "updateMultipleMembersStatus":
                foreach (var m in Chosen(Field("memberNumbers")))
                    m.Status = StatusOf(Field("newStatus"));
                return Results.Ok();
            case "AddMultipleCountryCodes":
                var code = Field("newCountryCode");
                foreach (var m in Chosen(Field("memberNumbers")))
                {
                    m.Telephone = WithCode(m.Telephone, code);
                    m.Mobile = WithCode(m.Mobile, code);
                }
                return Results.Ok();
            case "updateMembersFromFile":
                foreach (var imported in JsonSerializer.Deserialize<List<Member>>(Field("importedMembers"), options))
                {
                    var existing = members.Find(m => m.MemberNumber == imported.MemberNumber);
                    if (existing != null)
                        Merge(existing, imported);
                    else
                        Add(imported);
                }
                return Results.Ok();
            default:
                return Results.BadRequest();
        }
    }
});

app.Run();

bool IsUser(string email, string password) =>
    string.Equals(email, data.User.Email, StringComparison.OrdinalIgnoreCase) && password == data.User.Password;

// Repository sends "Basic " and the base64 of "email:password".
bool IsAuthorized(string header)
{
    if (!header.StartsWith("Basic "))
        return false;
    try
    {
        var pair = Encoding.ASCII.GetString(Convert.FromBase64String(header[6..])).Split(':', 2);
        return pair.Length == 2 && IsUser(pair[0], pair[1]);
    }
    catch (FormatException)
    {
        return false;
    }
}

IResult Listed<T>(IEnumerable<T> items) => Results.Json(items.ToList(), options);

IEnumerable<Member> Chosen(string memberNumbers)
{
    var numbers = JsonSerializer.Deserialize<List<int>>(memberNumbers);
    return members.Where(m => numbers.Contains(m.MemberNumber));
}

// A member number of 0 takes the next free one.
void Add(Member member)
{
    if (member.MemberNumber == 0)
        member.MemberNumber = members.Count == 0 ? 1 : members.Max(m => m.MemberNumber) + 1;
    member.Status = StatusOf(member.Status);
    members.Add(member);
}

// A field sent as null keeps its stored value.
void Merge(Member stored, Member incoming)
{
    foreach (var property in typeof(Member).GetProperties().Where(p => p.CanWrite && p.PropertyType == typeof(string)))
        if (property.GetValue(incoming) is string value)
            property.SetValue(stored, value);
    stored.Status = StatusOf(stored.Status);
}

static string StatusOf(string text) => text == Active ? Active : Inactive;

static string WithCode(string phone, string code) =>
    string.IsNullOrEmpty(phone) || phone.StartsWith(code) ? phone : code + phone;

class RegistryData
{
    public User User { get; set; }
    public List<string> Companies { get; set; }
    public List<Member> Members { get; set; }
}

class User
{
    public string Email { get; set; }
    public string Password { get; set; }
}

// The fields of Models/Member.cs; isActive is sent as the text "1" or "0".
class Member
{
    public int MemberNumber { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string FathersName { get; set; }
    public string Street { get; set; }
    public string StreetNumber { get; set; }
    public string City { get; set; }
    public string IdentificationDocumentNumber { get; set; }
    public string Telephone { get; set; }
    public string Mobile { get; set; }
    public string Company { get; set; }
    public string Email { get; set; }
    public string Notes { get; set; }
    public string Status { get; set; }

    [JsonPropertyName("isActive")]
    public string IsActive => Status == "Ενεργός" ? "1" : "0";
}
