// The log viewer's scrolling, imported by LogFiles.razor.cs.

/** Scrolls the element with the id to its end. */
export function scrollToBottom(id) {
    const element = document.getElementById(id);
    if (element) {
        element.scrollTop = element.scrollHeight;
    }
}

/** Returns whether the element with the id is scrolled to its end (or missing). */
export function isScrolledToBottom(id) {
    const element = document.getElementById(id);
    return !element || element.scrollHeight - element.scrollTop - element.clientHeight < 2;
}
