// Signs the operator in and out through the panel's cookie endpoints (AdminAuthenticationDefaults.SignInPath and
// SignOutPath). The requests go from the browser, so that the cookie they set or remove is the browser's.

// Posts the sign-in request (login name, password, code, remember me, return url) and answers the endpoint's
// { status, returnUrl }.
export async function signIn(request) {
  const response = await fetch('api/auth/login', {
    method: 'POST',
    credentials: 'same-origin',
    headers: { 'Content-Type': 'application/json' },
    body: JSON.stringify(request)
  });
  try {
    return await response.json();
  } catch {
    return { status: null, returnUrl: null };
  }
}

// Removes the sign-in cookie.
export async function signOut() {
  await fetch('api/auth/logout', { method: 'POST', credentials: 'same-origin' });
}
