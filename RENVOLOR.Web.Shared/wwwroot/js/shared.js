// Browser helpers of the shared components.
window.renvolorShared = {
  // Applies the bootstrap colour theme and keeps it in a cookie for the next server render.
  setTheme(theme, cookieName) {
    document.documentElement.setAttribute('data-bs-theme', theme);
    document.cookie = `${cookieName}=${theme}; path=/; max-age=31536000; samesite=lax`;
  }
};
