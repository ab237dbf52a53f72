// Starts the stand-in servers of em.wasm (code lists, storage, sign-in, reCAPTCHA script) on http://127.0.0.1:5100.
em.stubs.StubServer.Create(args).Run();
