namespace Examples { class Program { static void Main() {} } }
